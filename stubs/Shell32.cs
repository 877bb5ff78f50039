// Stand-in for the Windows shell's COM type library ("Microsoft Shell Controls And Automation",
// namespace Shell32), which this build cannot reference. It is not an imitation of the shell: it
// only declares the dispatch interface of the shell object that Win32Api creates from its CLSID,
// so on Windows each call goes through IDispatch to the real shell. Only the two members the
// program calls are declared, with the dispatch ids of the shell's type library.
namespace Shell32
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("D8F015C0-C278-11CE-A49E-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Shell
    {
        /// <summary>
        /// Opens the Run dialog.
        /// </summary>
        [DispId(0x60020009)]
        void FileRun();

        /// <summary>
        /// Opens Windows Help and Support.
        /// </summary>
        [DispId(0x60020012)]
        void Help();
    }
}
