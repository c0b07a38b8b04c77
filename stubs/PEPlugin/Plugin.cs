// Stand-in for the host's plug-in API (the model editor's PEPlugin assembly, which can't be had
// here): the export plug-in interface that the host lists and calls, and its run arguments.
using PEPlugin.Pmx;

namespace PEPlugin
{
    public interface IPEExportPlugin
    {
        string Caption { get; }
        string Ext { get; }
        void Export(IPXPmx pmx, string path, IPERunArgs args);
    }

    public interface IPERunArgs
    {
    }
}
