/*
 * Callback type that turns a file path into a string; its flag defaults to false.
 */
namespace BaseTable
{
	public delegate string DataPathCallBack(string filePath, bool useFileNameMD5 = false);
}
