/*
 * Sets this UI element's scale once at start from the camera's visible world width.
 */
using UnityEngine;

public class AspectScaler : MonoBehaviour
{
    public float scaleFactor = 0.36f;

	void Start ()
    {
        Scale();
    }

    private void Scale()
    {
            float realheight = (float) (nModule.Game.STATE.VIEW.canvas.worldCamera.orthographicSize*2.0);
            float realwidth = realheight/Screen.height*Screen.width;
            // Example: orthographicSize 5 at 1920x1080 gives a width of 17.78, so a 640-wide rect
            // scales to 17.78/640*36 = 1.0.
            float newscale = realwidth/((RectTransform) transform).rect.size.x;
            newscale *= scaleFactor*100.0f;
            if( newscale < 0.9f ) {
                newscale *= 1.2f;
            }
        
        transform.localScale = new Vector3(newscale, newscale, 1);
    }
}
