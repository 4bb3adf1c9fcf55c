using UnityEngine;
public class CameraManager : MonoBehaviour {
 
    //set any target aspect ratio you want, for example 4:3
    public float targetAspectW, targetAspectH;
    private int ScreenSizeX;
    private int ScreenSizeY;

    // Use this for initialization
    void Start () {
        RescaleCamera();
    }
     
    // Update is called once per frame
    void Update () {
        RescaleCamera();
    }
 
    void RescaleCamera() {
        if(Screen.width == ScreenSizeX && Screen.height == ScreenSizeY) {
            return;
        }

        float targetaspect = targetAspectW / targetAspectH;
        
        float windowaspect = (float)Screen.width / Screen.height;
        
        float scaleheight = windowaspect / targetaspect;
        
        Camera camera = GetComponent<Camera>();
        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;
            
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2f;
            
            camera.rect = rect;
        }
        else // add pillerbox
        {
            float scalewidth = 1f / scaleheight;
            
            Rect rect = camera.rect;
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2f;
            rect.y = 0;
            
            camera.rect = rect;
        }

        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
    }

    //this function is called before the camera culls the scene (this is a standard unity event)
    void OnPreCull()
    {
        if (Application.isEditor) return;
        Rect wp = Camera.main.rect;
        Rect nr = new Rect(0, 0, 1, 1);
        
        Camera.main.rect = nr;
        GL.Clear(true, true, Color.black); // clear the entire screen.
        
        Camera.main.rect = wp;
        
    }
}
