/*
 * Declares the Windows Script Host shell as a COM type. Because of CoClass, `new WshShell()`
 * creates a WshShellClass object, and CreateShortcut is reached through IDispatch by DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    // IWshShell3 of the Windows Script Host, called by DispId.
    [ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(WshShellClass))]
    public interface WshShell
    {
        /// <summary>
        /// The shortcut object comes back untyped, so callers cast it to IWshShortcut.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x3ea)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    /// <summary>
    /// An empty coclass whose GUID names the COM class to create.
    /// </summary>
    [ComImport, Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
    public class WshShellClass
    {
    }
}
