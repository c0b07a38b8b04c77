// Stand-in for the host's model API (the model editor's PEPlugin assembly, which can't be had
// here): the model interfaces that src/ reads, and plain classes implementing them so that a host
// can build a model. Vertex and Bone hold real List<T>s, which the exporter relies on.
using System.Collections.Generic;
using PEPlugin.SDX;

namespace PEPlugin.Pmx
{
    public interface IPXPmx
    {
        IList<IPXMaterial> Material { get; }
        IList<IPXVertex> Vertex { get; }
        IList<IPXBone> Bone { get; }
        string FilePath { get; }
        IPXModelInfo ModelInfo { get; }
    }

    public interface IPXModelInfo
    {
        string ModelName { get; }
    }

    public interface IPXMaterial
    {
        string Name { get; }
        string Tex { get; }
        C4 Ambient { get; }
        C4 Diffuse { get; }
        C4 Specular { get; }
        float Power { get; }
        IList<IPXFace> Faces { get; }
    }

    public interface IPXFace
    {
        IPXVertex Vertex1 { get; }
        IPXVertex Vertex2 { get; }
        IPXVertex Vertex3 { get; }
    }

    public interface IPXVertex
    {
        V3 Position { get; }
        V3 Normal { get; }
        V2 UV { get; }
        IPXBone Bone1 { get; }
        IPXBone Bone2 { get; }
        IPXBone Bone3 { get; }
        IPXBone Bone4 { get; }
        float Weight1 { get; }
        float Weight2 { get; }
        float Weight3 { get; }
        float Weight4 { get; }
    }

    public interface IPXBone
    {
        string Name { get; }
        V3 Position { get; }
        IPXBone Parent { get; }
    }

    public class PmxModel : IPXPmx
    {
        public IList<IPXMaterial> Material { get; } = new List<IPXMaterial>();
        public IList<IPXVertex> Vertex { get; } = new List<IPXVertex>();
        public IList<IPXBone> Bone { get; } = new List<IPXBone>();
        public string FilePath { get; set; } = "";
        public IPXModelInfo ModelInfo { get; set; } = new PmxModelInfo();
    }

    public class PmxModelInfo : IPXModelInfo
    {
        public string ModelName { get; set; } = "";
    }

    public class PmxMaterial : IPXMaterial
    {
        public string Name { get; set; } = "";
        public string Tex { get; set; } = "";
        public C4 Ambient { get; set; } = new C4();
        public C4 Diffuse { get; set; } = new C4();
        public C4 Specular { get; set; } = new C4();
        public float Power { get; set; }
        public IList<IPXFace> Faces { get; } = new List<IPXFace>();
    }

    public class PmxFace : IPXFace
    {
        public IPXVertex Vertex1 { get; set; }
        public IPXVertex Vertex2 { get; set; }
        public IPXVertex Vertex3 { get; set; }
    }

    public class PmxVertex : IPXVertex
    {
        public V3 Position { get; set; } = new V3();
        public V3 Normal { get; set; } = new V3();
        public V2 UV { get; set; } = new V2();
        public IPXBone Bone1 { get; set; }
        public IPXBone Bone2 { get; set; }
        public IPXBone Bone3 { get; set; }
        public IPXBone Bone4 { get; set; }
        public float Weight1 { get; set; }
        public float Weight2 { get; set; }
        public float Weight3 { get; set; }
        public float Weight4 { get; set; }
    }

    public class PmxBone : IPXBone
    {
        public string Name { get; set; } = "";
        public V3 Position { get; set; } = new V3();
        public IPXBone Parent { get; set; }
    }
}
