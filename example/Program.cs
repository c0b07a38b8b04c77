// The host's part and no more: builds a small model in code, creates the exporter as the model
// editor does, through IPEExportPlugin, and calls Export with the output path of the first argument.
using System;
using System.IO;
using ColladaExportPlugin;
using PEPlugin;
using PEPlugin.Pmx;
using PEPlugin.SDX;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The exporter is held only as IPEExportPlugin, so Caption, Ext and Export are the
            // only members reached, and Caption and Ext are printed before anything is written.
            IPEExportPlugin plugin = new Exporter();
            Console.WriteLine("{0} ({1})", plugin.Caption, plugin.Ext);
            // With no argument the output goes to model.dae, relative to the working directory,
            // and the run arguments are passed as null.
            plugin.Export(BuildModel(), args.Length > 0 ? args[0] : "model.dae", null);
        }

        static PmxModel BuildModel()
        {
            // The model file sits beside the program, which carries tex/blank.png with it.
            var pmx = new PmxModel { FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.pmx") };
            pmx.ModelInfo = new PmxModelInfo { ModelName = "サンプル モデル" };

            // Each bone is added after its parent, so every Parent is already in pmx.Bone. センター
            // has no parent and is the root of the chain.
            var center = AddBone(pmx, "センター", 0, 0, 0, null);
            var upper = AddBone(pmx, "上半身", 0, 1, 0, center);
            var head = AddBone(pmx, "頭", 0, 2, 0, upper);

            var body = new PmxMaterial { Name = "体", Tex = "tex/blank.png", Power = 5 };
            var v0 = AddVertex(pmx, 0, 0, 0, 0, 1, center, 1, null);
            var v1 = AddVertex(pmx, 1, 0, 0, 1, 1, center, 1, null);
            // v2 and v3 are split between センター and 上半身 at 0.5 each. AddVertex makes Weight2 = 1 -
            // 0.5 = 0.5.
            var v2 = AddVertex(pmx, 1, 1, 0, 1, 0, center, 0.5f, upper);
            var v3 = AddVertex(pmx, 0, 1, 0, 0, 0, center, 0.5f, upper);
            body.Faces.Add(new PmxFace { Vertex1 = v0, Vertex2 = v1, Vertex3 = v2 });
            body.Faces.Add(new PmxFace { Vertex1 = v0, Vertex2 = v2, Vertex3 = v3 });
            pmx.Material.Add(body);

            // 髪 sets no Tex, so it keeps the stub's empty string and is coloured by its diffuse
            // value instead.
            var hair = new PmxMaterial { Name = "髪", Diffuse = new C4(0.2f, 0.1f, 0.05f, 1), Power = 10 };
            var v4 = AddVertex(pmx, 0, 2, 0, 0, 1, head, 1, null);
            var v5 = AddVertex(pmx, 1, 2, 0, 1, 1, head, 1, null);
            var v6 = AddVertex(pmx, 0.5f, 3, 0, 0.5f, 0, head, 1, null);
            // The first hair face reuses v2 from the body, so one vertex object belongs to faces
            // of both materials.
            hair.Faces.Add(new PmxFace { Vertex1 = v2, Vertex2 = v5, Vertex3 = v4 });
            hair.Faces.Add(new PmxFace { Vertex1 = v4, Vertex2 = v5, Vertex3 = v6 });
            pmx.Material.Add(hair);
            return pmx;
        }

        /// <summary>
        /// Adds the bone to pmx.Bone and returns the same object, so it can serve as a later bone's
        /// Parent or a vertex's Bone1 or Bone2.
        /// </summary>
        static PmxBone AddBone(PmxModel pmx, string name, float x, float y, float z, IPXBone parent)
        {
            var bone = new PmxBone { Name = name, Position = new V3(x, y, z), Parent = parent };
            pmx.Bone.Add(bone);
            return bone;
        }

        /// <summary>
        /// Every vertex gets the normal (0,0,-1). Weight2 is 0 without a second bone, otherwise 1 -
        /// weight1, so the two weights sum to 1. Bone3 and Bone4 are left null with zero weight.
        /// </summary>
        static PmxVertex AddVertex(PmxModel pmx, float x, float y, float z, float u, float v, IPXBone bone1, float weight1, IPXBone bone2)
        {
            var vertex = new PmxVertex
            {
                Position = new V3(x, y, z),
                Normal = new V3(0, 0, -1),
                UV = new V2(u, v),
                Bone1 = bone1,
                Weight1 = weight1,
                Bone2 = bone2,
                Weight2 = bone2 == null ? 0 : 1 - weight1
            };
            // The object added to pmx.Vertex is the one returned, so faces built from it point at
            // the model's own vertices.
            pmx.Vertex.Add(vertex);
            return vertex;
        }
    }
}
