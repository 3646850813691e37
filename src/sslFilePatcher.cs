/*
 * Mirrors sslFileControl but resolves each name with SSLConvert.platformPathForEditor. It reads a
 * file as text or bytes (null if absent), overwrites it with text, or loads through Unity's
 * Resources. Streams live only within one call, so the methods can be used in any order.
 */
using System.IO;
using SSL;
using UnityEngine;

/// <summary>
/// 원본 파일을 갖고 있어서, 그 파일을 갖고 와서 빌드에서 쓸 수 있도록 변환시킵니다.
/// </summary>
public class sslFilePatcher
{
	public sslFilePatcher()
	{
	}
	public string LoadToString(string fileName)
	{
		string path = SSLConvert.platformPathForEditor(fileName);
		if (System.IO.File.Exists(path))
		{
			using (FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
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
		string path = SSLConvert.platformPathForEditor(fileName);
		if (System.IO.File.Exists(path))
		{
			System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			byte[] bytes = new byte[fileStream.Length];
			int remaining = (int)fileStream.Length;
			int offset = 0;
			// Loops because one Read may fill only part of the buffer, and offset marks where the
			// next chunk lands. On a zero read the loop stops, so bytes past that point stay zero.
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
		string path = SSLConvert.platformPathForEditor(fileName);
		// FileMode.Create truncates an existing file before the text is written.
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
