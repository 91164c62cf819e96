/*
 * Redirects how a UI Graphic is drawn. ModifyMesh copies the generated vertices into a private
 * Mesh and then clears the helper, so the canvas itself draws nothing. Update then draws that mesh
 * every frame with Graphics.DrawMesh, through the canvas light system's render camera, using the
 * graphic's texture and a shared Sprites/Default material.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Light2D : BaseMeshEffect
{
    Mesh _mesh;
    Mesh mesh{
        get{
            if(_mesh == null) _mesh = new Mesh();
            return _mesh;
        }
    }

    public float alpha {
        set {
            var graphic = GetComponent<Graphic>();
            var c = graphic.color;
            // Setting Graphic.color marks the vertices dirty, so ModifyMesh runs again and refills
            // the mesh.
            c.a = value;
            graphic.color = c;
        }
    }

    static Material _defaultMaterial;
    static Material defaultMaterial { 
        get { 
            if(_defaultMaterial == null) _defaultMaterial = new Material(Shader.Find("Sprites/Default"));
            return _defaultMaterial;
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        vh.FillMesh(mesh);
        vh.Clear();
    }

    MaterialPropertyBlock _materialBlock;
    MaterialPropertyBlock materialBlock {
        get {
            if(_materialBlock == null){
                _materialBlock = new MaterialPropertyBlock();
            }
            return _materialBlock ;
        }
    }

    void Update()
    {
        var lightSystem = CanvasLightSystem.Get;
        materialBlock.SetTexture("_MainTex",GetComponent<Graphic>().mainTexture);
        Graphics.DrawMesh(mesh,transform.localToWorldMatrix,defaultMaterial,gameObject.layer,lightSystem.renderCamera, 0, materialBlock);
    }
}
