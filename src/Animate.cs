/*
 * Plays a frame animation on this object's UI Image, or on its SpriteRenderer when no Image is
 * attached, advancing one sprite every rendererUpdate seconds. A non-looping run holds the last
 * frame and, with autoDestroy set, destroys the object once that frame is shown; loop forces
 * autoDestroy off in Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class Animate : MonoBehaviour
{

    public Sprite[] sprites;
    public float rendererUpdate = 0.1f;
    public bool autoDestroy = true;
    public bool loop;

    private int index;
    private float time;

    private Image uiImage;
    private SpriteRenderer spr;


    //METHODS:
    private void Start()
    {
        index = 0;
        if (loop) autoDestroy = false;
        if (GetComponent<Image>()) uiImage = GetComponent<Image>();
        else spr = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // A finished non-looping run stops here, so sprites[index] is never read past the end of
        // the array.
        if (!loop && index >= sprites.Length) return;
        if (Time.time > time + rendererUpdate)
        {
            if (spr || uiImage)
            {
                Sprite toSprite = sprites[index];
                if (uiImage) uiImage.sprite = toSprite;
                else if (spr) spr.sprite = toSprite;
                index++;
                if (index == sprites.Length && !loop && autoDestroy) Destroy(gameObject);
                if (index >= sprites.Length && loop) index = 0;
                time = Time.time;
            }
        }
    }
}
