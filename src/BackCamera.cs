using UnityEngine;
using UnityEngine.UI;

public class BackCamera : MonoBehaviour
{

    public Image mapImage;
    public int canvasWidth = 1920;
    public int canvasHeight = 1080;

    void Start()
    {

        // Both values are overwritten with the screen size, so the inspector values have no
        // effect.
        canvasWidth = Screen.width;
        canvasHeight = Screen.height;

        //! width scale
        float xScale = canvasWidth / Screen.width;

        //! height scale
        float yScale = canvasHeight / Screen.height;

        //! width
        float width = mapImage.rectTransform.rect.width / xScale;

        //! height
        float height = mapImage.rectTransform.rect.height / yScale;
        
        //! X left-bottom position
        float x = mapImage.rectTransform.transform.position.x - width / 2;

        //! Y left-bottom position
        float y = mapImage.rectTransform.transform.position.y - height / 2;

        //! set position and scale of map.
        gameObject.GetComponent<Camera>().pixelRect = new Rect(x, y, width, height);

    }
}
