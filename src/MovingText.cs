using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a text wider than its rect to the left until its end shows, waits, and jumps back, over
/// and over. A text that fits stays still.
/// </summary>
[RequireComponent(typeof(Text))]
public class MovingText : MonoBehaviour
{
    [SerializeField, Header("pixel/s")]
    private float speed = 40f;
    [SerializeField]
    private float pauseTime = 1f;

    private Vector3 startPosition;
    private IEnumerator moving;

    /// <summary>
    /// Call after the text is set. Calling again stops the previous scroll and starts from the
    /// first position.
    /// </summary>
    public void Activate()
    {
        if (moving == null)
        {
            startPosition = transform.localPosition;
        }
        else
        {
            StopCoroutine(moving);
            transform.localPosition = startPosition;
        }

        Text text = GetComponent<Text>();
        float distance = text.preferredWidth - text.rectTransform.rect.width;
        if (distance <= 0) return;

        moving = MoveCoroutine(distance);
        StartCoroutine(moving);
    }

    private IEnumerator MoveCoroutine(float distance)
    {
        while (true)
        {
            yield return new WaitForSeconds(pauseTime);
            for (float offset = 0; offset < distance; offset += speed * Time.deltaTime)
            {
                transform.localPosition = startPosition - new Vector3(offset, 0);
                yield return null;
            }
            transform.localPosition = startPosition - new Vector3(distance, 0);
            yield return new WaitForSeconds(pauseTime);
            transform.localPosition = startPosition;
        }
    }
}
