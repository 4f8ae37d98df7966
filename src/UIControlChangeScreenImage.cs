/*
 * Cycles an Image through the screens sprites, one every changeTime seconds. With usingAlphaChange
 * on, each period ends with the image tinting to changeColor, scaling toward 2 and pulling the
 * camera background to changeColor. The sprite swaps once the tint arrives, and then everything
 * eases back to white, the default scale and the camera's starting colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControlChangeScreenImage : MonoBehaviour {

    public float fps = 5;
    public float changeTime = 1;
    public Sprite[] screens;
    public Sprite currentSprite;
    public Color changeColor;
    public bool usingAlphaChange = true;

    Image img;
    Color cameraDefaultColor;
    Vector3 defaultScale;
    int index;
    float lastTime;

    void Start()
    {
        img = GetComponent<Image>();
        cameraDefaultColor = Camera.main.backgroundColor;
        // The first swap shows screens[1], and the index wraps to 0 at the end of the array.
        index = 1;
        defaultScale = transform.localScale;
        // One period in the past, so the first change is due as soon as Time.time passes zero.
        lastTime = -changeTime;
    }

    bool isChangePicture
    {
        get { return Time.time > lastTime + changeTime; }
    }

    void Update()
    {
        if (usingAlphaChange)
        {
            var clr = cameraDefaultColor;
            var size = defaultScale;
            if (isChangePicture && img.color != changeColor)
            {
                img.color = Color.Lerp(img.color, changeColor, Time.deltaTime * fps);
                clr = changeColor;
                size = Vector3.one * 2f;
            }
            else
            {
                img.color = Color.Lerp(img.color, Color.white, Time.deltaTime * fps);
            }
            transform.localScale = Vector3.Lerp(transform.localScale, size, Time.deltaTime * 2f);
            // The camera moves deltaTime*fps of the gap per frame, about 8% at 60 fps with fps 5.
            clr = Color.Lerp(Camera.main.backgroundColor, clr, Time.deltaTime * fps);
            Camera.main.backgroundColor = clr;
        }
        if (isChangePicture)
        {
            if (((img.color == changeColor || img.color == Color.white) || !usingAlphaChange))
            {
                if (index >= screens.Length)
                {
                    index = 0;
                }
                img.sprite = currentSprite = screens[index];
                index++;
                lastTime = Time.time;
            }
        }
    }

}
