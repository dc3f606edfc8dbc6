/// <summary>
/// Reads and writes whole-file text for four files whose paths come from OVal: a cloud save, a
/// local save, and two EX files chosen by a normal or free flag. Each read first checks that the
/// file exists. A missing file is created empty and the read returns an empty string, so a first
/// run gets empty text rather than an exception. Each write opens with FileMode.Create, so the new
/// text replaces any previous content in full. No method here parses the text.
/// </summary>
public class CloudJsonFile{
	public CloudJsonFile(){
	}

	public static string ReadCloundFile()
	{
		System.IO.FileInfo fileInfo = new System.IO.FileInfo(OVal.cloudJsonPath);
		// A missing file is created empty and closed at once, so later reads find it and also
		// return empty text.
		if(!fileInfo.Exists){
			fileInfo.CreateText().Close();
			return string.Empty;
		}
		string text = string.Empty;
		// FileMode.Open needs the file to exist, which the check above ensures. The using block
		// disposes the stream even if ReadToEnd throws.
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.cloudJsonPath, System.IO.FileMode.Open))
		{
			System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream);
			text = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
		}
		return text;
	}

	public static string ReadLocalSaveFile()
	{
		System.IO.FileInfo fileInfo = new System.IO.FileInfo(OVal.localSaveJsonPath);
		if(!fileInfo.Exists){
			fileInfo.CreateText().Close();
			return string.Empty;
		}
		string text = string.Empty;
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.localSaveJsonPath, System.IO.FileMode.Open))
		{
			System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream);
			text = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
		}
		return text;
	}

	public static void WriteSaveFile(string sFrameInfo)
	{
		// FileMode.Create truncates an existing save or creates a new one, so the written string
		// replaces the whole file and is never appended.
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.localSaveJsonPath, System.IO.FileMode.Create))
		{
			System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
			streamWriter.Write(sFrameInfo);
			streamWriter.Close();
			streamWriter.Dispose();
		}
	}
	
	public static void WriteCloundFile(string sFrameInfo, int i_Index = 1)
	{
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.cloudJsonPath, System.IO.FileMode.Create))
		{
			System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
			streamWriter.Write(sFrameInfo);
			streamWriter.Close();
			streamWriter.Dispose();
		}
	}

	public static string ReadCloundNormalExFile()
	{
		System.IO.FileInfo fileInfo = new System.IO.FileInfo(OVal.cloudNormalEXJsonPath);
		if(!fileInfo.Exists){
			fileInfo.CreateText().Close();
			return string.Empty;
		}
		string text = string.Empty;
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.cloudNormalEXJsonPath, System.IO.FileMode.Open))
		{
			System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream);
			text = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
		}
		// Only line feeds are removed: "ab\ncd" comes back as "abcd", but any carriage returns
		// stay in the text.
		return text.Replace("\n", string.Empty);
	}

	public static string ReadCloundFreeExFile()
	{
		System.IO.FileInfo fileInfo = new System.IO.FileInfo(OVal.cloudFreeEXJsonPath);
		if(!fileInfo.Exists){
			fileInfo.CreateText().Close();
			return string.Empty;
		}
		string text = string.Empty;
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.cloudFreeEXJsonPath, System.IO.FileMode.Open))
		{
			System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream);
			text = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
		}
		return text.Replace("\n", string.Empty);
	}

	public static void WriteCloundEXFile(string sEX, bool isNormal)
	{
		// True writes the normal EX path and false writes the free EX path. The return inside the
		// using still disposes the stream, and it keeps the free branch below from also running.
		if (isNormal)
		{
			using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.cloudNormalEXJsonPath, System.IO.FileMode.Create))
			{
				System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
				streamWriter.Write(sEX);
				streamWriter.Close();
				streamWriter.Dispose();
				return;
			}
		}
		using (System.IO.FileStream fileStream = new System.IO.FileStream(OVal.cloudFreeEXJsonPath, System.IO.FileMode.Create))
		{
			System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
			streamWriter.Write(sEX);
			streamWriter.Close();
			streamWriter.Dispose();
		}
	}

	/// <summary>
	/// Removes only the cloud save; the local save and both EX files are kept. If the file is
	/// already absent, nothing happens.
	/// </summary>
	public static void DeleteLocalCloudFile()
	{
		if (System.IO.File.Exists(OVal.cloudJsonPath))
		{
			System.IO.File.Delete(OVal.cloudJsonPath);
		}
	}
}
