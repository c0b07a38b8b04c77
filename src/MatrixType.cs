/*
 * Chooses between exporting bone matrices whole or decomposed.
 */
namespace ColladaExportPlugin
{
    public enum MatrixType
    {
        Default,
        Decompose
    }
}
