/*
 * Names the up axis chosen in the options dialog.
 */
namespace ColladaExportPlugin
{
    public enum UpperAxis
    {
        X,
        Y,
        Z
    }
}
