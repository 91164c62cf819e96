/*
 * Tests for the 2D lighting code. A point light cuts each caster's shadow out of its lit square, a
 * canvas light system renders the canvas lights into a texture, and a Light2D draws its graphic.
 * Two image effects blend that light or shadow texture over a game camera. Components are added to
 * inactive objects so private fields can be set before the object wakes. Points and Area turn the
 * resulting meshes into strings and areas that the asserts can compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelleNix.Light2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Light2DTests : EngineTest
{
    /// <summary>
    /// Rounds x and y to two decimals and drops z. Adding 0f turns a rounded -0 into 0, so a vertex
    /// near the axis prints as "(0,...)" rather than "(-0,...)".
    /// </summary>
    static string Points(IEnumerable<Vector3> vs) { return string.Join(" ", vs.Select(v => "(" + (Mathf.Round(v.x * 100) / 100 + 0f) + "," + (Mathf.Round(v.y * 100) / 100 + 0f) + ")")); }
    /// <summary>
    /// Sums every triangle's area as half the absolute cross product, so winding order does not
    /// matter. For example, (0,0),(2,0),(0,2) gives |2*2 - 0*0| / 2 = 2.
    /// </summary>
    static float Area(Mesh m)
    {
        float a = 0;
        for (int i = 0; i < m.triangles.Length; i += 3)
        {
            Vector3 p = m.vertices[m.triangles[i]], q = m.vertices[m.triangles[i + 1]], r = m.vertices[m.triangles[i + 2]];
            a += Mathf.Abs((q.x - p.x) * (r.y - p.y) - (q.y - p.y) * (r.x - p.x)) / 2;
        }
        return a;
    }

    [Fact]
    public void LightPointCutsTheShadowOfEachCasterOutOfItsMesh()
    {
        var go = new GameObject("Lamp");
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Light2D");
        var lamp = go.AddComponent<LightPoint>();
        // The collider is fetched, not added, so adding LightPoint brings it along; its size sets
        // the lit square, here ±2 around the lamp.
        go.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);      // the lit square around the lamp
        Set(lamp, "_color", Color.yellow); Set(lamp, "_texture", new Texture2D(16, 16));
        go.transform.position = new Vector3(10, 0, 0);
        go.SetActive(true);
        var wall = new GameObject("Wall").AddComponent<ShadowCaster2D>();
        wall.Reset();
        wall.radius = 1;
        wall.transform.position = new Vector3(10, 1, 0);
        Frames(2);                                                     // contact, then the mesh follows it
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        // The wall sits at (0,1) in the lamp's space. The shadow is a trapezoid from
        // (-0.5,1)-(0.5,1) out to (-1,2)-(1,2): (1+2)/2 * 1 = 1.5, which the next assert subtracts
        // from the 4x4 square.
        Assert.Equal("(-2,-2) (2,-2) (2,2) (1,2) (0.5,1) (-0.5,1) (-1,2) (-2,2)", Points(mesh.vertices));
        Assert.Equal(16 - 1.5f, Area(mesh), 3);                        // the square less the shadow behind the wall
        // UVs map the local square onto 0..1 as (p+2)/4, so (-2,-2) becomes (0,0) and (0.5,1)
        // becomes (0.625,0.75).
        Assert.All(mesh.vertices.Zip(mesh.uv), p => Assert.Equal(((Vector2)p.First + new Vector2(2, 2)) / 4, p.Second));

        wall.radius = 2;                                               // the wall now reaches out of the light
        wall.transform.position = new Vector3(11.5f, 1, 0);
        Frames(1);
        // The wall is now at local (1.5,1), so its shadow meets the right edge. The cut region
        // (2,1),(2,2),(1,2),(0.5,1) has a shoelace area of 2.5/2 = 1.25.
        Assert.Equal("(-2,-2) (2,-2) (2,1) (0.5,1) (1,2) (-2,2)", Points(mesh.vertices));
        Assert.Equal(16 - 1.25f, Area(mesh), 3);

        wall.transform.position = new Vector3(20, 0, 0);
        Frames(1);
        // Once the caster is out of range, the mesh falls back to the four corners of the square.
        Assert.Equal("(-2,-2) (2,-2) (2,2) (-2,2)", Points(mesh.vertices));
        Assert.Equal(16, Area(mesh), 3);

        lamp.color = Color.red;
        // The color setter writes straight into the renderer's property block under "_Color".
        Assert.Equal(Color.red, go.GetComponent<MeshRenderer>().propertyBlock.GetColor("_Color"));
        Assert.Empty(errors);
    }

    /// <summary>
    /// Builds a 720x1280 canvas scaled by 0.01, which is 7.2 x 12.8 world units. The light system
    /// is inactive while its target canvas is set.
    /// </summary>
    static GameObject Canvas(out CanvasLightSystem system)
    {
        var canvas = UI("Canvas", null, typeof(Canvas));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        canvas.transform.localScale = Vector3.one * 0.01f;
        var go = UI("Lights", canvas.transform);
        go.SetActive(false);
        system = go.AddComponent<CanvasLightSystem>();
        Set(system, "_targetCanvas", canvas.GetComponent<Canvas>());
        go.SetActive(true);
        return canvas;
    }

    [Fact]
    public void CanvasLightSystemRendersTheCanvasLightsIntoItsTexture()
    {
        var canvas = Canvas(out var system);
        // The orthographic size is half the canvas height in world units: 1280 * 0.01 / 2 = 6.4.
        Assert.Equal(6.4f, system.renderCamera.orthographicSize, 4);    // the camera sees the whole canvas
        var tex = system.lightTexture;
        Assert.Equal((720, 1280), (tex.width, tex.height));
        Assert.Same(tex, system.renderCamera.targetTexture);
        var shadow = UI("Shadow", canvas.transform, typeof(Shadow2D));
        // A Shadow2D added under the canvas picks up the system's light texture on its RawImage.
        Assert.Same(tex, shadow.GetComponent<RawImage>().texture);
    }

    [Fact]
    public void Light2DDrawsItsGraphicWithTheLightCamera()
    {
        var canvas = Canvas(out var system);
        var glow = UI("Glow", canvas.transform);
        glow.SetActive(false);
        ((RectTransform)glow.transform).sizeDelta = new Vector2(200, 100);
        var image = glow.AddComponent<Image>();
        image.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        var light = glow.AddComponent<Light2D>();
        glow.SetActive(true);
        int before = Graphics.drawCalls;
        Frames(3);
        // One draw call per frame for the single light graphic.
        Assert.Equal(before + 3, Graphics.drawCalls);
        var mesh = (Mesh)Get(light, "_mesh");
        // The 200x100 rect gives corners at ±100, ±50 in the order bottom-left, top-left,
        // top-right, bottom-right. Six indices make two triangles.
        Assert.Equal("(-100,-50) (-100,50) (100,50) (100,-50)", Points(mesh.vertices));
        Assert.Equal(6, mesh.triangles.Length);
        Assert.Same(image.sprite.texture, ((MaterialPropertyBlock)Get(light, "_materialBlock")).GetTexture("_MainTex"));
        light.alpha = 0.25f;
        // The alpha setter writes through to the Image's color.
        Assert.Equal(0.25f, image.color.a);
        Assert.Empty(errors);
    }

    [Fact]
    public void ShadowImageEffectBlendsTheLightTextureOverTheCamera()
    {
        Canvas(out var system);
        var cam = new GameObject("Main Camera", typeof(Camera));
        var effect = cam.AddComponent<ShadowImageEffect>();
        Set(effect, "_intensity", 3f); Set(effect, "_darkness", 0.6f);
        RenderTexture src = new RenderTexture(720, 1280, 16), dest = new RenderTexture(720, 1280, 16);
        int before = Graphics.drawCalls;
        // Calling OnRenderImage once should blit once, with the camera image as _MainTex and the
        // system's light texture as _LightTex.
        effect.OnRenderImage(src, dest);                               // as the camera calls it after rendering
        var m = (Material)Get(effect, "_defaultMaterial");
        Assert.Equal("ImageEffect/Shadow", m.shader.name);
        Assert.Same(src, m.GetTexture("_MainTex"));
        Assert.Same(system.lightTexture, m.GetTexture("_LightTex"));
        Assert.Equal(3f, m.GetFloat("_intensity"));
        // The effect hands its _darkness to the render camera as background alpha.
        Assert.Equal(0.6f, system.renderCamera.backgroundColor.a);     // the unlit part darkens by _darkness
        Assert.Equal(before + 1, Graphics.drawCalls);
    }

    [Fact]
    public void LightSystem2DShadowCoversTheGameCameraView()
    {
        var main = new GameObject("Main Camera", typeof(Camera));
        main.tag = "MainCamera";
        main.GetComponent<Camera>().orthographicSize = 5;
        // The system finds the camera tagged MainCamera and renders into its own 720x1280 shadow
        // texture.
        var system = new GameObject("LightSystem").AddComponent<LightSystem2D>();
        var tex = system.shadowTexture;
        Assert.Equal((720, 1280), (tex.width, tex.height));
        Assert.Same(tex, system.GetComponent<Camera>().targetTexture);
        Assert.Same(main.GetComponent<Camera>(), system.gameCamera);

        var sprite = new GameObject("Shadow");
        sprite.SetActive(false);
        Set(sprite.AddComponent<ShadowSprite2D>(), "_shader", Shader.Find("Sprites/Shadow"));
        sprite.SetActive(true);
        var mat = sprite.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Same(tex, mat.mainTexture);
        Assert.Equal("Sprites/Shadow", mat.shader.name);
        // The sprite is scaled to the game camera view: height 2 * 5 = 10, and width 10 * 720/1280
        // = 5.625 to match the texture's aspect.
        Assert.Equal(new Vector3(10 * 720f / 1280, 10, 1), sprite.transform.localScale);

        var effect = main.AddComponent<CameraShadowEffect2D>();
        var src = new RenderTexture(720, 1280, 16);
        int before = Graphics.drawCalls;
        effect.OnRenderImage(src, new RenderTexture(720, 1280, 16));
        var m = (Material)Get(effect, "_defaultMaterial");
        Assert.Same(src, m.GetTexture("_MainTex"));
        Assert.Same(tex, m.GetTexture("_LightTex"));
        Assert.Equal(before + 1, Graphics.drawCalls);
    }
}
