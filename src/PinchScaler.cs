using UnityEngine;

public class PinchScaler : MonoBehaviour
{
    private float lastTapTime;
    public float maxZoomValue = 2.0f;

    void Update()
    {
        //Double Tap
        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            // A second touch that begins within 0.5 s of the previous one resets the zoom.
            if (Time.time - lastTapTime <= 0.5f)
                transform.localScale = Vector3.one;
                    
            lastTapTime = Time.time;
        }

        //Pinch
        else if (Input.touchCount == 2)
        {            
            //store both touch from array of touches
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            //Touch previous position
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            //Magnitude of both touches
            var prevTouchDelta = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            var touchDelta = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move together, which shrinks the scale.
            float deltaMagnitudeDiff = prevTouchDelta - touchDelta;

            // 0.01 scale per pixel: fingers moving 50 px closer lower the scale by 0.5.
            Vector3 scaleDec = new Vector3((deltaMagnitudeDiff * 0.01f), (deltaMagnitudeDiff * 0.01f), 0);
            transform.localScale -= scaleDec;
            // Clamped to 1..maxZoomValue, so it never goes below the original size. z is fixed at
            // 1.
            transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x, 1f, maxZoomValue), Mathf.Clamp(transform.localScale.y, 1f, maxZoomValue), 1);
        }
    }
}
