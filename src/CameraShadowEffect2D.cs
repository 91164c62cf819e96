/*
 * Post-processes the camera image by blitting it through an ImageEffect/Shadow2D material, which
 * also receives the light system's shadow texture as _LightTex. The material is created lazily,
 * once per class, and shared by all instances.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraShadowEffect2D : MonoBehaviour
{
    [SerializeField]float _intensity = 2;
    [SerializeField][Range(0,1)] float _darkness;
    
    static Material _defaultMaterial;
    static Material defaultMaterial
    {
        get
        {
            if(_defaultMaterial == null){
                _defaultMaterial = new Material(Shader.Find("ImageEffect/Shadow2D"));
            }
            return _defaultMaterial;
        }
    }

    public void OnRenderImage(RenderTexture src,RenderTexture dest)
    {
        defaultMaterial.SetTexture("_MainTex",src);
        defaultMaterial.SetTexture("_LightTex",LightSystem2D.Get.shadowTexture);
        Graphics.Blit(src,dest,defaultMaterial);
    }
}
