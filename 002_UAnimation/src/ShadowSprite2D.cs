using UnityEngine;

[ExecuteInEditMode][RequireComponent(typeof(MeshRenderer))]
public class ShadowSprite2D : MonoBehaviour
{
    MeshRenderer _renderer;
    public MeshRenderer spriteRenderer{
        get{
            if(_renderer == null) _renderer = GetComponent<MeshRenderer>();
            return _renderer;
        }
    }

    [SerializeField]Shader _shader;
    void OnEnable()
    {
        var t = LightSystem2D.Get.shadowTexture;
        var m = new Material(_shader);
        m.mainTexture = t;
        spriteRenderer.sharedMaterial = m;
        var _camera = LightSystem2D.Get.gameCamera;
        if(_camera != null){
            var height = _camera.orthographicSize * 2;
            var width = (_camera.aspect) * height;
            transform.localScale = new Vector3(width,height,1);
        }
    }

    void OnDisable()
    {
        DestroyImmediate(spriteRenderer.sharedMaterial);
    }
}
