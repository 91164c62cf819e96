/*
 * Provides a RenderTexture that the Camera on this object renders into. The texture is
 * screen-high, its width follows the game camera's aspect, and it has a 16-bit depth buffer. The
 * texture and camera are made on first access. The game camera is the serialized one or
 * Camera.main, and the texture is destroyed with the object.
 */
using UnityEngine;

[ExecuteInEditMode][RequireComponent(typeof(Camera))]
public class LightSystem2D : MonoBehaviour
{
    RenderTexture _shadowTexture;
    public RenderTexture shadowTexture{
        get{
            if(_shadowTexture == null){

                Camera mainCam = gameCamera;
                // No texture is made while there is no game camera, for example when no camera is
                // tagged MainCamera.
                if(mainCam == null) return null;
                int height = Screen.height;
                // For example, a height of 1080 at aspect 16:9 gives a width of 1920. Fractions
                // are truncated.
                int width = (int)(Screen.height * mainCam.aspect);
                _shadowTexture = new RenderTexture(width,height,16,RenderTextureFormat.Default);
                // Reading lightCamera here creates and configures the camera on first use.
                lightCamera.targetTexture = _shadowTexture;
            }
            return _shadowTexture;
        }
    }

    [SerializeField]Camera _gameCamera;
    public Camera gameCamera{
        get{
            if(_gameCamera == null) _gameCamera = Camera.main;
            return _gameCamera;
        }
    }

    Camera _camera;
    public Camera lightCamera{
        get{
            if(_camera == null)
            {
                _camera = gameObject.GetComponent<Camera>();
                if(_camera == null){
                    _camera = gameObject.AddComponent<Camera>();
                }
                ResetCameraConfig(_camera);
            }
            return _camera;
        }
    }


    static LightSystem2D _instance;
    public static LightSystem2D Get {
        get {
            if(_instance == null){
                // Falls back to a scene search the first time, then caches the result.
                _instance = FindObjectOfType<LightSystem2D>();
            }
            return _instance ;
        }
    }

    void ResetCameraConfig(Camera camera){
    }

    void OnDestroy(){
        // DestroyImmediate also runs in edit mode, which ExecuteInEditMode needs.
        DestroyImmediate(_shadowTexture);
    }
}
