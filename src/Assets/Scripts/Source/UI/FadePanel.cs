using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadePanel : MonoBehaviour
{
    [SerializeField] private Image image;

    public void SetAlpha(float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
        gameObject.SetActiveSafe(alpha > 0f);
    }

    public IEnumerator FadeToAlpha(float alpha, float speed)
    {
        gameObject.SetActiveSafe(true);
        while (image.color.a != alpha)
        {
            SetAlpha(Mathf.MoveTowards(image.color.a, alpha, speed * Time.deltaTime));
            yield return null;
        }
    }
}
