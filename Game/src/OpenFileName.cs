using System;
using System.Runtime.InteropServices;

/// <summary>
/// The Win32 OPENFILENAME layout that WindowDll.GetOpenFileName passes to Comdlg32.dll; a class,
/// so it goes by reference. lStructSize must be set to Marshal.SizeOf of this class before a call.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
	public int lStructSize = 0;
	public IntPtr hwndOwner = IntPtr.Zero;
	public IntPtr hInstance = IntPtr.Zero;
	public string lpstrFilter = null;//过滤器，如 "All\0*.*\0\0"
	public string lpstrCustomFilter = null;
	public int nMaxCustFilter = 0;
	public int nFilterIndex = 0;
	public string lpstrFile = null;//选中的文件路径
	public int nMaxFile = 0;
	public string lpstrFileTitle = null;
	public int nMaxFileTitle = 0;
	public string lpstrInitialDir = null;//初始目录
	public string lpstrTitle = null;//窗口标题
	public int Flags = 0;
	public short nFileOffset = 0;
	public short nFileExtension = 0;
	public string lpstrDefExt = null;
	public IntPtr lCustData = IntPtr.Zero;
	public IntPtr lpfnHook = IntPtr.Zero;
	public string lpTemplateName = null;
	public IntPtr pvReserved = IntPtr.Zero;
	public int dwReserved = 0;
	public int FlagsEx = 0;
}
