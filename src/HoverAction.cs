using System;

/// <summary>
/// One button of the item hover panel: the label it shows and the action it runs.
/// </summary>
public class HoverAction
{
    public Action action;
    public string label;
}
