/*
 * Appends each message to a text file as one tab-separated line: a timestamp with milliseconds,
 * the thread name, the managed thread id and the message. A per-instance lock covers the whole
 * step, and a new StreamWriter is opened and disposed for every message. Before writing, a file
 * larger than 5,000,000 bytes is rotated: an existing _A archive is copied to _B (replacing any
 * old _B), the log is copied to _A, and the log is deleted so that the write starts a new file.
 * The constructor creates the target directory and derives the two archive names.
 */
using System;
using System.IO;
using System.Threading;

namespace Telveren.Core.Logging
{
	public class FileLogger : AbstractLogger
	{

		public string Filename { get; private set; }
		private readonly object FileLogMessageSyncObject = new object();
		
		private DateTime _start;
		private int _startTick;
		private string FilenameA;
		private string FilenameB;

		public FileLogger(string name, int level, string filename = "Logfile.txt") : base(name, level)
		{
			_start = DateTime.Now;
			_startTick = System.Environment.TickCount;

			// Forward slashes are turned into backslashes so that one LastIndexOf finds the
			// directory part; for "logs/app.txt", lastIndex 4 becomes 5, and Substring(0, 5) gives
			// "logs\", with the trailing separator.
			filename = filename.Replace("/", "\\");

			int lastIndex = filename.LastIndexOf("\\");

			if (lastIndex != -1)
			{
				lastIndex++;
				Directory.CreateDirectory(filename.Substring(0, lastIndex));
			}

			Filename = filename;
			// the archives lie beside the log: Logfile_A.txt and Logfile_B.txt
			int extension = filename.Length - Path.GetExtension(filename).Length;
			// For "Logfile.txt", the length 11 minus the extension length 4 gives 7, so the insert
			// yields "Logfile_A.txt"; a name without an extension gets "_A" at its end.
			FilenameA = filename.Insert(extension, "_A");
			FilenameB = filename.Insert(extension, "_B");
		}

		protected override void LogMessage(string category, string message)
		{
			lock (FileLogMessageSyncObject)
			{

				try
				{
					FileInfo fileInfo = new FileInfo(Filename);

					if (fileInfo.Exists)
					{
						if (fileInfo.Length > 5000000)
						{
							var fileInfoLogFileA = new FileInfo(FilenameA);
							if (fileInfoLogFileA.Exists)
							{
								var fileInfoLogFileB = new FileInfo(FilenameB);
								if (fileInfoLogFileB.Exists)
								{
									fileInfoLogFileB.Delete();
								}
								fileInfoLogFileA.CopyTo(FilenameB);
								fileInfoLogFileA.Delete();
							}
							fileInfo.CopyTo(FilenameA);
							fileInfo.Delete();
						}
					}
				}
				catch
				{
					// A failed rotation is only reported on the console, and the write below still
					// goes ahead.
					Console.WriteLine("Logger Failure 42: " + DateTime.Now.ToString());
				}


				// Opening the writer sits outside the try, so a failure to open the file
				// propagates to the caller.
				var writer = new StreamWriter(Filename, true);
				try
				{
					// The millisecond field comes from the tick counter, not from DateTime.Now:
					// masking keeps 0..1023, and values above 1000 drop by 1000, so 1010 becomes
					// 10 and is printed as "010".
					var ms = System.Environment.TickCount & 1023; // 1024 = +- 1sec -> westentaschen overflow
					ms = ms > 1000 ? ms - 1000 : ms;
					var time = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss:") + ms.ToString("D3");
					var text = time + "\t" + Thread.CurrentThread.Name + "\t" + Thread.CurrentThread.ManagedThreadId + "\t" + message;
					writer.WriteLine(text);
					writer.Flush();
				}
				finally
				{
					if (writer != null)
						writer.Dispose();
				}
			}
		}
	}
}
