using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PEPlugin.Pmx;
using PEPlugin.SDX;
using Xunit;

// The tests show windows, so they must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ColladaExportPlugin.Tests
{
    /// <summary>
    /// Builds a model as a host does, runs Exporter.Export with the real OptionView, driven from
    /// Application.Idle, and reads what the export wrote.
    /// </summary>
    public class Export
    {
        private static readonly XNamespace Collada = "http://www.collada.org/2005/11/COLLADASchema";

        public readonly PmxModel Model = new PmxModel();
        public readonly string ModelDir;
        public readonly string OutputDir;
        public readonly string OutputPath;
        public readonly List<string> Captions = new List<string>();
        public XDocument Dae;

        public Export()
        {
            var root = Path.Combine(Path.GetTempPath(), "collada-" + Guid.NewGuid().ToString("N"));
            ModelDir = Path.Combine(root, "model", "pmx");
            OutputDir = Path.Combine(root, "out", "dae");
            Directory.CreateDirectory(ModelDir);
            Directory.CreateDirectory(OutputDir);
            Model.FilePath = Path.Combine(ModelDir, "model.pmx");
            Model.ModelInfo = new PmxModelInfo { ModelName = "テスト モデル" };
            OutputPath = Path.Combine(OutputDir, "model.dae");
        }

        /// <summary>
        /// Bones センター (0,0,0), 上半身 (0,1,0) and 頭 (0,2,1) in a chain; material 体 with the
        /// texture tex/skin.png, one face on v0-v2; material 髪　前 with one face on v2-v4.
        /// </summary>
        public static Export Standard()
        {
            var export = new Export();
            var center = export.Bone("センター", 0, 0, 0, null);
            var upper = export.Bone("上半身", 0, 1, 0, center);
            var head = export.Bone("頭", 0, 2, 1, upper);
            var v0 = export.Vertex(0, 0, 0.5f, 0, 0.25f, center);
            var v1 = export.Vertex(1, 0, 0.5f, 1, 0.25f, center);
            var v2 = export.Vertex(1, 1, 0.5f, 1, 0, center, 0.5f, upper);
            var v3 = export.Vertex(0, 2, 1, 0, 0, head);
            var v4 = export.Vertex(1, 2, 1, 1, 0, head);
            export.Texture("tex/skin.png", "skin");
            export.Material("体", "tex/skin.png", v0, v1, v2);
            export.Material("髪　前", "", v2, v3, v4);
            return export;
        }

        public PmxBone Bone(string name, float x, float y, float z, IPXBone parent)
        {
            var bone = new PmxBone { Name = name, Position = new V3(x, y, z), Parent = parent };
            Model.Bone.Add(bone);
            return bone;
        }

        public PmxVertex Vertex(float x, float y, float z, float u, float v, IPXBone bone1, float weight1 = 1, IPXBone bone2 = null)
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
            Model.Vertex.Add(vertex);
            return vertex;
        }

        /// <summary>
        /// Adds a material with one face for each three corners.
        /// </summary>
        public PmxMaterial Material(string name, string tex, params IPXVertex[] corners)
        {
            var material = new PmxMaterial { Name = name, Tex = tex };
            for (int i = 0; i < corners.Length; i += 3)
            {
                material.Faces.Add(new PmxFace { Vertex1 = corners[i], Vertex2 = corners[i + 1], Vertex3 = corners[i + 2] });
            }
            Model.Material.Add(material);
            return material;
        }

        /// <summary>
        /// Writes a texture file at a path relative to the model's folder.
        /// </summary>
        public void Texture(string tex, string content)
        {
            var path = Path.Combine(ModelDir, tex);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Runs the export. Each time the dialog waits, set is given it and the round (0 first),
        /// then 閉じる is clicked. Any other form is a message box: its caption is kept and it is
        /// closed.
        /// </summary>
        public Export Run(Action<OptionView, int> set = null)
        {
            int round = 0;
            bool busy = false;
            EventHandler idle = (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var view = form as OptionView;
                    if (view == null)
                    {
                        Captions.Add(form.Text);
                        form.Close();
                    }
                    else if (!busy && view.Visible)
                    {
                        busy = true;
                        if (set != null)
                        {
                            set(view, round++);
                        }
                        Find<Button>(view, "OK").PerformClick();
                        busy = false;
                    }
                }
            };
            Application.Idle += idle;
            try
            {
                new Exporter().Export(Model, OutputPath, null);
            }
            finally
            {
                Application.Idle -= idle;
            }
            Dae = File.Exists(OutputPath) ? XDocument.Load(OutputPath) : null;
            return this;
        }

        public static T Find<T>(Form view, string name) where T : Control
        {
            return (T)view.Controls.Find(name, true).Single();
        }

        public IEnumerable<XElement> All(string name)
        {
            return Dae.Descendants(Collada + name);
        }

        public XElement WithId(string name, string id)
        {
            return All(name).Single(x => (string)x.Attribute("id") == id);
        }

        /// <summary>
        /// The numbers of the array whose id ends with the given text.
        /// </summary>
        public float[] Array(string idEnd)
        {
            return Floats(Dae.Descendants().Single(x => ((string)x.Attribute("id") ?? "").EndsWith(idEnd)));
        }

        public static float[] Floats(XElement element)
        {
            return element.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
