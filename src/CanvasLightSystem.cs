/*
 * Renders a canvas's lighting into a RenderTexture the size of the canvas rect, through a Camera
 * on this object that is added if missing. The camera's orthographicSize is matched to the canvas
 * height. The texture is created on the first lightTexture read and destroyed with the object. Get
 * returns the instance set in Awake, or else one found in the scene, and all of this also runs in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CanvasLightSystem : MonoBehaviour
{
    [SerializeField]string _lightLayer = "Light2D";
    [SerializeField]Canvas _targetCanvas;
    RenderTexture _lightTexture;
    public RenderTexture lightTexture{
        get{
            // Reads the field, not targetCanvas, so this check does not search parents for a
            // canvas.
            if(_targetCanvas == null) return null;
            if(_lightTexture == null){
                var rectTransform = targetCanvas.GetComponent<RectTransform>();
                // The rect size is truncated to whole pixels, for example 1080.6 x 1920 becomes
                // 1080 x 1920. The texture keeps that size even if the canvas changes later.
                _lightTexture = new RenderTexture((int)rectTransform.rect.width,(int)rectTransform.rect.height,0,RenderTextureFormat.Default);
                // From here on the camera renders into the texture instead of to the screen.
                renderCamera.targetTexture = _lightTexture;
            }
            return _lightTexture;
        }
    }

    public Canvas targetCanvas
    {
        get
        {
            if (_targetCanvas == null)
                _targetCanvas = GetComponentInParent<Canvas>();
            return _targetCanvas;
        }
        set
        {
            _targetCanvas = value;
        }
    }

    void Awake(){
        _instance = this;
        ResetCameraConfig(renderCamera);
    }

    void OnDestroy(){
        // DestroyImmediate also works in edit mode, where Destroy cannot be used.
        DestroyImmediate(_lightTexture);
    }

    /// <summary>
    /// The editor calls Reset when the component is added or reset, so it finds a parent canvas up
    /// front.
    /// </summary>
    void Reset(){
        if(_targetCanvas == null) _targetCanvas = GetComponentInParent<Canvas>();
    }

    Camera _camera;
    public Camera renderCamera{
        get{
            if(_camera == null){
                _camera = gameObject.GetComponent<Camera>();
                if(_camera == null){
                    _camera = gameObject.AddComponent<Camera>();
                }
                ResetCameraConfig(_camera);
            }
            return _camera;
        }
    }

    void ResetCameraConfig(Camera camera){
        RectTransform rectTransform = targetCanvas.GetComponent<RectTransform>();
        // orthographicSize is half the view height in world units. For example, a scale y of 0.01
        // and a rect height of 1920 give 9.6.
        camera.orthographicSize = rectTransform.localScale.y * rectTransform.rect.height / 2;
        Debug.Log(camera.orthographicSize);
    }

    static CanvasLightSystem _instance;
    public static CanvasLightSystem Get {
        get {
            if(_instance == null){
                _instance = FindObjectOfType<CanvasLightSystem>();
            }
            return _instance ;
        }
    }
}
