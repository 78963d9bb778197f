using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ixdetix.UI
{
    /// <summary>
    /// Plays a TextAnimationType on the Text beside it: code hacking (random characters of the char
    /// type settle into the text from the left), blinking (a few flashes) or popped up (grows from
    /// nothing). Each step takes timeStep seconds.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class AnimatedText : MonoBehaviour
    {
        private static readonly string[] chars =
        {
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ",
            "0123456789",
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789"
        };

        [SerializeField]
        private TextAnimationType animationType;
        [SerializeField]
        private CodeHackingAnimationCharType charType;
        [SerializeField]
        private float timeStep = 0.05f;
        [SerializeField]
        private int blinksCount = 3;

        private Text text;
        private string content;
        private IEnumerator activeCoroutine;

        private void Awake()
        {
            text = GetComponent<Text>();
            content = text.text;
        }

        /// <summary>
        /// Starting again stops the running animation first, so the text always ends whole.
        /// </summary>
        public void Animate()
        {
            StopCoroutine(activeCoroutine);
            text.text = content;
            text.enabled = true;
            transform.localScale = new Vector3(1, 1, 1);

            switch (animationType)
            {
                case TextAnimationType.CODE_HACKING: activeCoroutine = CodeHackingCoroutine(); break;
                case TextAnimationType.BLINKING: activeCoroutine = BlinkingCoroutine(); break;
                default: activeCoroutine = PoppedUpCoroutine(); break;
            }
            StartCoroutine(activeCoroutine);
        }

        private IEnumerator CodeHackingCoroutine()
        {
            for (int revealed = 0; revealed < content.Length; ++revealed)
            {
                text.text = content.Substring(0, revealed) + GetRandomChars(content.Length - revealed);
                yield return new WaitForSeconds(timeStep);
            }
            text.text = content;
        }

        private string GetRandomChars(int count)
        {
            string charSet = chars[(int)charType];
            char[] result = new char[count];
            for (int i = 0; i < count; ++i)
            {
                result[i] = charSet[Random.Range(0, charSet.Length)];
            }
            return new string(result);
        }

        private IEnumerator BlinkingCoroutine()
        {
            // An even number of switches, so the text ends shown.
            for (int i = 0; i < blinksCount * 2; ++i)
            {
                text.enabled = !text.enabled;
                yield return new WaitForSeconds(timeStep);
            }
        }

        private IEnumerator PoppedUpCoroutine()
        {
            for (float scale = 0; scale < 1; scale += 0.1f)
            {
                transform.localScale = new Vector3(scale, scale, 1);
                yield return new WaitForSeconds(timeStep);
            }
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
