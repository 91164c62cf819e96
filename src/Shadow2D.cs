/*
 * On enable, shows the canvas light system's light texture in the required RawImage, which is
 * looked up once and then cached.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode][RequireComponent(typeof(RawImage))]
public class Shadow2D : MonoBehaviour
{
    RawImage _image;
    public RawImage image{
        get{
            if(_image == null){
                _image = GetComponent<RawImage>();
            }
            return _image;
        }
    }

    void OnEnable(){
        image.texture = CanvasLightSystem.Get.lightTexture;
    }
}
