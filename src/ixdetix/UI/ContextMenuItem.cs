/*
 * Serializable menu entry: a caption, a press action, and optional nested entries that form a
 * submenu.
 */
using System;
using System.Collections.Generic;

namespace ixdetix.UI
{
    [Serializable]
    public class ContextMenuItem
    {
        public string caption;
        public Action onPressEvent;
        public List<ContextMenuItem> subItems;
    }
}
