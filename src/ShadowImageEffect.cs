/*
 * Blits the camera image through an ImageEffect/Shadow material that receives the light system's
 * light texture and the intensity. Before each blit it also writes _darkness into the alpha of the
 * light system camera's background color and keeps that color's RGB.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowImageEffect : MonoBehaviour
{
    [SerializeField]float _intensity = 2;
    [SerializeField][Range(0,1)] float _darkness;
    
    static Material _defaultMaterial;
    static Material defaultMaterial
    {
        get
        {
            if(_defaultMaterial == null){
                _defaultMaterial = new Material(Shader.Find("ImageEffect/Shadow"));
            }
            return _defaultMaterial;
        }
    }

    public void OnRenderImage(RenderTexture src,RenderTexture dest)
    {
        defaultMaterial.SetTexture("_MainTex",src);
        defaultMaterial.SetTexture("_LightTex",CanvasLightSystem.Get.lightTexture);
        defaultMaterial.SetFloat("_intensity",_intensity);
        Camera cam = CanvasLightSystem.Get.GetComponent<Camera>();
        Color backgroundColor = cam.backgroundColor;
        cam.backgroundColor = new Color(backgroundColor.r,backgroundColor.g,backgroundColor.b,_darkness);
        Graphics.Blit(src,dest,defaultMaterial);
    }
}
