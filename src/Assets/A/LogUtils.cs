/*
 * Appends one line per call to the log file at OVal.logPath, creating the OVal.logDirectort
 * directory first when it is absent. GetInstance lazily creates one shared instance.
 */
using System;
using System.IO;

namespace Assets.A
{
	internal class LogUtils
	{
		private static LogUtils instance;

		private string message = string.Empty;

		private LogUtils()
		{
		}

		public static LogUtils GetInstance()
		{
			if (instance == null)
			{
				instance = new LogUtils();
			}
			return instance;
		}

		public bool WriteLog(string log)
		{
			if (!Directory.Exists(OVal.logDirectort))
			{
				Directory.CreateDirectory(OVal.logDirectort);
			}
			StreamWriter streamWriter = null;
			try
			{
				FileInfo fileInfo = new FileInfo(OVal.logPath);
				// An existing file is appended to, so earlier lines are kept; a missing file is
				// created.
				streamWriter = ((!fileInfo.Exists) ? fileInfo.CreateText() : fileInfo.AppendText());
				streamWriter.WriteLine(log);
				streamWriter.Close();
				streamWriter.Dispose();
			}
			catch (Exception ex)
			{
				// On any failure the writer, if opened, is closed, the message goes to OVal.print
				// and false is returned.
				if (streamWriter != null)
				{
					streamWriter.Close();
					streamWriter.Dispose();
				}
				OVal.print(ex.Message);
				return false;
			}
			return true;
		}
	}
}
