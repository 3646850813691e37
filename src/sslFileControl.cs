/*
 * Reads and writes whole files at the path SSLConvert.platformPathForDLC builds from a name,
 * giving text or bytes, or null if no file is there. Load uses Unity's Resources instead. Calls
 * share no state.
 */
using System.IO;
using SSL;
using UnityEngine;

/// <summary>
/// 빌드에서 쓸 수 있도록 변환시킨 파일을 읽어냅니다.
/// (실서버에서도 사용하려면 이게 필요해서 유지됩니다.)
/// </summary>
public class sslFileControl
{
	public sslFileControl()
	{
	}
	public string LoadToString(string fileName)
	{
		string path = SSLConvert.platformPathForDLC(fileName);
		if (File.Exists(path))
		{
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				StreamReader streamReader = new StreamReader(fileStream);
				string result = null;
				result = streamReader.ReadToEnd();
				streamReader.Close();
				fileStream.Close();
				return result;
			}
		}
		return null;
	}

	public byte[] LoadToByte(string fileName)
	{
		string path = SSLConvert.platformPathForDLC(fileName);
		if (File.Exists(path))
		{
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			byte[] bytes = new byte[fileStream.Length];
			int remaining = (int)fileStream.Length;
			int offset = 0;
			// Read may return fewer bytes than asked, so offset and remaining advance until done.
			// A zero read ends the loop early and leaves the tail as zeros.
			while (remaining > 0)
			{
				int readCount = fileStream.Read(bytes, offset, remaining);
				if (readCount == 0)
				{
					break;
				}
				offset += readCount;
				remaining -= readCount;
			}
			fileStream.Close();
			return bytes;
		}
		return null;
	}

	public void SaveToString(string fileName, string saveData)
	{
		string path = SSLConvert.platformPathForDLC(fileName);
		// FileMode.Create overwrites any existing file, and WriteLine adds a line break after the
		// data.
		using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
		{
			StreamWriter streamWriter = new StreamWriter(fileStream);
			streamWriter.WriteLine(saveData);
			streamWriter.Close();
			fileStream.Close();
		}
	}

	public object Load(string fileName)
	{
		return Resources.Load(fileName);
	}
}
