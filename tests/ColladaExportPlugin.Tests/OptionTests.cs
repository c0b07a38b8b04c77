/*
 * Exports the Standard model with one dialog control changed per test and checks the COLLADA
 * document that was written. The tests cover numbered ids when Language is cleared, translate,
 * rotate and scale elements instead of matrices when MatrixDecompose is chosen, and the up_axis
 * for each axis radio button. They also cover a manual rotation that is first refused for a
 * non-number and then baked into positions and the root node.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ColladaExportPlugin.Tests
{
    public class OptionTests
    {
        [Fact]
        public void NamesAreNumberedWhenJapaneseNamesAreOff()
        {
            // The lambda runs every time the dialog waits, and here it only clears Language.
            var export = Export.Standard().Run((view, round) => Export.Find<CheckBox>(view, "Language").Checked = false);

            Assert.Equal(new[] { "Image-00" }, export.All("image").Select(x => (string)x.Attribute("id")));
            Assert.Equal(new[] { "Effect-00", "Effect-01" }, export.All("effect").Select(x => (string)x.Attribute("id")));
            Assert.Equal(new[] { "Material-00", "Material-01" }, export.All("material").Select(x => (string)x.Attribute("id")));
            Assert.Equal(new[] { "Symbol-00", "Symbol-01" }, export.All("triangles").Select(x => (string)x.Attribute("material")));
            Assert.Equal("Geometry-Meshes", (string)export.All("geometry").Single().Attribute("id"));
            Assert.Equal("Controller-Bones", (string)export.All("controller").Single().Attribute("id"));
            // The three Standard bones are numbered in the order they were added, with three
            // digits where images, effects and materials get two.
            Assert.Equal("Bone-000 Bone-001 Bone-002", export.All("Name_array").Single().Value);
        }

        [Fact]
        public void DecomposedBoneMatricesWriteTranslateRotateAndScale()
        {
            var export = Export.Standard().Run((view, round) => Export.Find<RadioButton>(view, "MatrixDecompose").Checked = true);

            var head = export.WithId("node", "頭");
            Assert.Equal(new[] { "translate", "rotate", "rotate", "rotate", "scale" }, head.Elements().Select(x => x.Name.LocalName));
            // 頭 sits at (0,2,1) and its parent 上半身 at (0,1,0). The difference (0,1,1) with Z
            // mirrored gives 0 1 -1.
            Assert.Equal(new float[] { 0, 1, -1 }, Export.Floats(head.Elements().First()));
            Assert.Empty(export.All("matrix"));
        }

        [Theory]
        [InlineData("UpperX", "X_UP")]
        [InlineData("UpperZ", "Z_UP")]
        public void UpAxisFollowsTheChoice(string radio, string upAxis)
        {
            // InlineData picks the radio button, for example UpperZ expects Z_UP.
            var export = Export.Standard().Run((view, round) => Export.Find<RadioButton>(view, radio).Checked = true);

            Assert.Equal(upAxis, export.All("up_axis").Single().Value);
        }

        [Fact]
        public void ManualRotationIsBakedInAfterAFieldThatIsNoNumberIsRefused()
        {
            var export = Export.Standard().Run((view, round) =>
            {
                Export.Find<RadioButton>(view, "UpperManual").Checked = true;
                // Round 0 enters "abc", which is refused. Round 1 enters 90, so the second click
                // closes the dialog.
                Export.Find<TextBox>(view, "RotX").Text = round == 0 ? "abc" : "90";
            });

            // The first 閉じる showed the warning and kept the dialog open.
            Assert.Equal(new[] { "エラー", "終了" }, export.Captions);
            // A manual rotation still writes Y_UP, because the turn goes into the data instead.
            Assert.Equal("Y_UP", export.All("up_axis").Single().Value);
            // 90 degrees about X takes v0, mirrored to (0, 0, -0.5), to (0, 0.5, 0).
            Assert.Equal(new[] { 0, 0.5, 0 }, export.Array("-Position-Array").Take(3).Select(x => Math.Round(x, 4)));
            var top = Export.Floats(export.WithId("node", "センター").Elements().First());
            // A 90-degree turn about X with no translation, since センター sits at the origin.
            // Rounding to four places absorbs float error.
            Assert.Equal(new double[] { 1, 0, 0, 0, 0, 0, -1, 0, 0, 1, 0, 0, 0, 0, 0, 1 }, top.Select(x => Math.Round(x, 4)));
        }
    }
}
