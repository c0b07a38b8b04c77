using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ColladaExportPlugin.Tests
{
    public class ExportTests
    {
        [Fact]
        public void ExportsModelAsCollada()
        {
            var export = Export.Standard().Run();

            // A single 終了 caption means the export finished without an error message.
            Assert.Equal(new[] { "終了" }, export.Captions);
            Assert.Equal("1.4.1", (string)export.Dae.Root.Attribute("version"));
            Assert.Equal("Y_UP", export.All("up_axis").Single().Value);
            Assert.Single(export.All("library_effects"));
            Assert.Equal(2, export.All("material").Count());

            // Positions and normals with Z negated, V flipped to 1-v.
            Assert.Equal(new float[] { 0, 0, -0.5f, 1, 0, -0.5f, 1, 1, -0.5f, 0, 2, -1, 1, 2, -1 }, export.Array("-Position-Array"));
            Assert.Equal(new float[] { 0, 0, 1 }, export.Array("-Normal-Array"));
            Assert.Equal(new float[] { 0, 0.75f, 1, 0.75f, 1, 1, 0, 1 }, export.Array("-Texcoord-Array"));
            // One triangles per material, each face's corners reversed.
            Assert.Equal(new[] { "2 0 2 1 0 1 0 0 0", "4 0 2 3 0 3 2 0 2" }, export.All("p").Select(x => x.Value));
            // 髪　前's full-width space becomes "_" in its ids.
            Assert.Equal(new[] { "Symbol-体", "Symbol-髪_前" }, export.All("triangles").Select(x => (string)x.Attribute("material")));

            // The skin: joint names, inverse bind matrices, weights.
            Assert.Equal("センター 上半身 頭", export.All("Name_array").Single().Value);
            var inverseBind = export.Array("-Transform-Array");
            // 48 floats are three 4x4 inverse bind matrices, one for each joint in Name_array.
            Assert.Equal(48, inverseBind.Length);
            // Skip(32) takes the third matrix, 頭's. Its translation (0, -2, 1) undoes the bone's
            // exported position (0, 2, -1).
            Assert.Equal(new float[] { 1, 0, 0, 0, 0, 1, 0, -2, 0, 0, 1, 1, 0, 0, 0, 1 }, inverseBind.Skip(32));
            // Each weight value is written once and the v list refers to it by index.
            Assert.Equal(new float[] { 1, 0.5f }, export.Array("-Weight-Array"));
            // Only the third vertex has two influences.
            Assert.Equal("1 1 2 1 1", export.All("vcount").Single().Value);
            // The pairs are joint index and weight index. The third vertex reads 0 1 1 1, giving
            // センター 0.5 and 上半身 0.5.
            Assert.Equal("0 0 0 0 0 1 1 1 2 0 2 0", export.All("v").Single().Value);

            // The joint tree, and the mesh node bound to it.
            var head = export.WithId("node", "頭");
            Assert.Equal("上半身", (string)head.Parent.Attribute("id"));
            Assert.Equal("センター", (string)head.Parent.Parent.Attribute("id"));
            // The head's matrix is local to 上半身, so its translation is the offset (0, 1, -1).
            Assert.Equal(new float[] { 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 1, -1, 0, 0, 0, 1 }, Export.Floats(head.Elements().First()));
            var instance = export.All("instance_controller").Single();
            Assert.Equal("#Controller-テスト_モデル", (string)instance.Attribute("url"));
            // Only one skeleton root is named, because the model has a single root bone.
            Assert.Equal(new[] { "#センター" }, export.All("skeleton").Select(x => x.Value));
            Assert.Equal(new[] { "#Material-体", "#Material-髪_前" }, export.All("instance_material").Select(x => (string)x.Attribute("target")));
            Assert.Equal("#Scene", (string)export.All("instance_visual_scene").Single().Attribute("url"));
        }

        [Fact]
        public void BoneAtItsParentsPositionSitsATinyOffsetFromIt()
        {
            var export = new Export();
            var center = export.Bone("センター", 0, 8, 0, null);
            var same = export.Bone("same", 0, 8, 0, center);
            var v0 = export.Vertex(0, 8, 0, 0, 0, same);
            export.Material("体", "", v0, v0, v0);
            export.Run();

            var local = Export.Floats(export.WithId("node", "same").Elements().First());
            // Each axis is offset by 1e-6, yet the inverse bind matrix still rounds to the bone's
            // own position.
            Assert.Equal(new[] { 1e-6f, 1e-6f, 1e-6f }, new[] { local[3], local[7], local[11] });
            var inverseBind = export.Array("-Transform-Array");
            Assert.Equal(new[] { 0.0, -8.0, 0.0 }, new[] { inverseBind[3], inverseBind[7], inverseBind[11] }.Select(x => Math.Round(x, 4)));
        }

        [Fact]
        public void SkeletonHasArmatureRootAndJointsOnlyForWeightedBones()
        {
            var export = new Export();
            var left = export.Bone("左", -1, 0, 0, null);
            var right = export.Bone("右", 1, 0, 0, null);
            var tip = export.Bone("右先", 1, 1, 0, right);
            // The first vertex to use 右先 gives it weight 0; a later one weights it.
            var zero = export.Vertex(-1, 0, 0, 0, 0, tip, 0, left);
            var v0 = export.Vertex(-1, 0, 0, 0, 0, left);
            var v1 = export.Vertex(1, 1, 0, 0, 0, tip);
            export.Material("体", "", zero, v0, v1);
            export.Run();

            Assert.Equal(new[] { "終了" }, export.Captions);

            var armature = export.WithId("node", "Armature");
            // Two root bones are gathered under an Armature node, and each is named as a skeleton.
            Assert.Equal(new[] { "左", "右" }, armature.Elements().Where(x => x.Name.LocalName == "node").Select(x => (string)x.Attribute("id")));
            Assert.Equal(new[] { "#左", "#右" }, export.All("skeleton").Select(x => x.Value));
            // 右 carries no weight: no sid, not a joint; its weighted child still is.
            Assert.Equal("左 右先", export.All("Name_array").Single().Value);
            Assert.Null(export.WithId("node", "右").Attribute("sid"));
            Assert.Equal("右先", (string)export.WithId("node", "右先").Attribute("sid"));
        }

        [Fact]
        public void CopiesTexturesBesideTheOutputAndBindsThem()
        {
            var export = Export.Standard();
            var v0 = export.Model.Vertex[0];
            export.Texture("face.png", "new");
            // A file already beside the output is not overwritten: face.png keeps "old".
            File.WriteAllText(Path.Combine(export.OutputDir, "face.png"), "old");
            export.Material("顔", "face.png", v0, v0, v0);
            // A path leading out of the output folder is referenced but not copied.
            export.Texture("../up.png", "up");
            export.Material("外", "../up.png", v0, v0, v0);
            export.Run();

            // The copy keeps the texture's path relative to the model.
            Assert.Equal("skin", File.ReadAllText(Path.Combine(export.OutputDir, "tex", "skin.png")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(export.OutputDir, "face.png")));
            Assert.False(File.Exists(Path.Combine(export.OutputDir, "..", "up.png")));
            // There is one image for each textured material, in material order.
            Assert.Equal(new[] { "Image-体", "Image-顔", "Image-外" }, export.All("image").Select(x => (string)x.Attribute("id")));
            Assert.Equal(new[] { "tex/skin.png", "face.png", "../up.png" }, export.All("image").Select(x => x.Value));
            var effect = export.WithId("effect", "Effect-体");
            Assert.Equal(new[] { "Image-体", "TextureSurface-体" }, effect.Descendants().Where(x => x.Name.LocalName == "init_from" || x.Name.LocalName == "source").Select(x => x.Value));
            Assert.Equal("TextureSampler-体", (string)effect.Descendants().Single(x => x.Name.LocalName == "texture").Attribute("texture"));
        }

        [Fact]
        public void LeavesOutImagesWhenNoTextureFileIsFound()
        {
            var export = Export.Standard();
            File.Delete(Path.Combine(export.ModelDir, "tex", "skin.png"));
            export.Run();

            // With the file missing, no image library is written at all.
            Assert.Empty(export.All("library_images"));
            // 体 names a missing texture: it refers to no sampler and keeps its diffuse colour.
            Assert.Equal(new[] { "color", "color" }, export.All("diffuse").Select(x => x.Elements().Single().Name.LocalName));
        }

        [Fact]
        public void FailureShowsItsMessageWithoutThrowing()
        {
            var export = new Export();
            // A vertex without a bone makes the export fail. Run still returns and shows エラー.
            var v0 = export.Vertex(0, 0, 0, 0, 0, null);
            export.Material("体", "", v0, v0, v0);
            export.Run();

            Assert.Equal(new[] { "エラー" }, export.Captions);
        }
    }
}
