/*
 * Stand-in for the Unity engine, not the engine itself: what the game scripts read and write of
 * rendering (textures, materials, renderers and meshes). Nothing is drawn; the host reads them.
 */
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Mesh
    {
        public Vector3[] vertices;
        public Vector2[] uv;
    }
}
