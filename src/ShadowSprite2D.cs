/*
 * On enable, builds a new material from the serialized shader with the light system's shadow
 * texture and gives it to the MeshRenderer. If there is a game camera, it also scales the object
 * to that camera's orthographic view. Disabling destroys the material.
 */
using UnityEngine;

[ExecuteInEditMode][RequireComponent(typeof(MeshRenderer))]
public class ShadowSprite2D : MonoBehaviour
{
    MeshRenderer _renderer;
    public MeshRenderer meshRenderer{
        get{
            if(_renderer == null) _renderer = GetComponent<MeshRenderer>();
            return _renderer;
        }
    }

    [SerializeField]Shader _shader;
    void OnEnable()
    {
        var shadowTexture = LightSystem2D.Get.shadowTexture;
        var material = new Material(_shader);
        material.mainTexture = shadowTexture;
        meshRenderer.sharedMaterial = material;
        var gameCamera = LightSystem2D.Get.gameCamera;
        if(gameCamera != null){
            // For example, orthographicSize 5 at aspect 16/9 gives a scale 10 high and about 17.78
            // wide.
            var height = gameCamera.orthographicSize * 2;
            var width = (gameCamera.aspect) * height;
            transform.localScale = new Vector3(width,height,1);
        }
    }

    void OnDisable()
    {
        DestroyImmediate(meshRenderer.sharedMaterial);
    }
}
