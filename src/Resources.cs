/*
 * Saves the registry through an external tool and keeps a static image cache with a fallback
 * image. RegHelper.Save makes sure its command file exists, then runs ndcucfg.exe and blocks until
 * the tool exits. Resources builds the fallback bitmap in its static constructor, resolves image
 * names to full file paths with a language-prefixed variant tried first, and caches every loaded
 * Bitmap in Images under that path. LoadFile reads text embedded in the assembly, such as the
 * stylesheet.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System;

namespace Telveren
{
    public class RegHelper
    {
        /// <summary>
        /// Created with a single "reg save" line when it is missing; an existing file is left as
        /// is.
        /// </summary>
        public static string RegSaveFile = "/FFSDISK/startup/Programm/regsave.txt";

        public static void CreateSaveFile() {
            using (StreamWriter sw = new StreamWriter(RegSaveFile) ) {
                sw.WriteLine("reg save");
            }

            return;
        }

        public static void Save() {
            System.Diagnostics.Process process;
            if (!File.Exists(RegSaveFile)) {
                CreateSaveFile();
            }

            // Polls every 10 ms until the tool exits, so the calling thread is blocked for the
            // whole save. The event is never set and only serves as the wait.
            process = System.Diagnostics.Process.Start("ndcucfg.exe","-c \"reg save\"");
            while (!process.HasExited) {
                using (System.Threading.ManualResetEvent ev = new System.Threading.ManualResetEvent(false))
                    ev.WaitOne(10);
            }
            process.Dispose();

        }
    }
    

    public class Resources
    {
        /// <summary>
        /// Key of the fallback image; GetImage returns the image stored under it whenever a lookup
        /// fails.
        /// </summary>
        private static string resourceNotFoundImage;
        public static Dictionary<string, Image> Images { get; set; }

        static Resources()
        {
            resourceNotFoundImage = "#ResourceNotFoundImage#";
            Images = new Dictionary<string, Image>();

            // An 80 by 40 bitmap filled with one color. It is added before any other image, so a
            // fallback exists until Clear or RemoveImage takes it out.
            var img = new Bitmap(80, 40);
            using (var gfx = Graphics.FromImage(img))
            {
                using (var brush = new SolidBrush(Color.FromArgb(188, 00, 147)))
                {
                    gfx.FillRectangle(brush, 0, 0, 80, 40);
                }
            }

            Images.Add(resourceNotFoundImage, img);
        }


        /// <summary>
        /// Builds the folder path "&lt;base&gt;\Resources\" and then tries, in order: the cached
        /// language variant, the language variant on disk, the cached plain image, the plain file,
        /// and finally the fallback. With language "en" and image "logo.png", the first candidate
        /// is "&lt;base&gt;\Resources\en_logo.png". A file found on disk is loaded once and cached
        /// under its full path.
        /// </summary>
        public static Image GetImage(string image, string resourceNamespace)
        {
            Image img = null;
            try
            {
                resourceNamespace = resourceNamespace.Replace('.', '\\');
                resourceNamespace += "\\";
                if (Globals.DesignMode)
                {
                    //grab path of current asm etc. 
                    // and set the path to be after the result designer directory
                    //where our resources are located
                    
                    try
                    {
                        // In design mode, the base is the parent of the folder that holds this
                        // source file, as recorded in the stack frame, plus "ST755.App". If that
                        // fails, the relative namespace path is kept.
                        resourceNamespace = 
                            new System.IO.FileInfo(
                            new System.Diagnostics.StackTrace(
                                new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileName()).Directory.Parent.FullName
                            + "\\ST755.App\\"
                            + resourceNamespace;
                    }
                    catch (Exception e)
                    {
                        Globals.Logger.LogException(e);
                    }
                }
                else
                {
                    // Otherwise the base is a relative ST755.App folder when
                    // SimulateCeNotWorkingAtPC is set, or the folder of the executing assembly
                    // when it is not.
                    resourceNamespace =
                        Globals.SimulateCeNotWorkingAtPC 
                        ? System.IO.Path.GetFullPath(@"..\\..\\..\\ST755.App\\" + resourceNamespace)
                        : resourceNamespace.Insert(0, System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase.ToString()) + "\\");
                }

                var fileNameWithLanguage = Globals.Translator.LanguageIso2 + "_" + image;
                fileNameWithLanguage = resourceNamespace + fileNameWithLanguage;
                image = resourceNamespace + image;
                if (ContainImage(fileNameWithLanguage))
                {
                    image = fileNameWithLanguage;
                    img = Images[image];
                }
                else if (File.Exists(fileNameWithLanguage))
                {
                    Images.Add(fileNameWithLanguage, new Bitmap(new MemoryStream(File.ReadAllBytes(fileNameWithLanguage))));
                    image = fileNameWithLanguage;
                    img = Images[image];
                }
                else if (ContainImage(image))
                {
                    img = Images[image];
                }
                else if (File.Exists(image))
                {   
                    Images.Add(image, new Bitmap(new MemoryStream(File.ReadAllBytes(image))));
                    img = Images[image];
                }
                else
                {
                    Globals.Logger.Error("Resource " + image + " not found.");
                    img = Images[resourceNotFoundImage];
                }
            }
            catch (Exception e)
            {
                // Any exception yields the fallback image. If that lookup fails too, the exception
                // is logged and null is returned.
                try
                {
                    Globals.Logger.LogException(e);
                    img = Images[resourceNotFoundImage];
                }
                catch (Exception exc) { Globals.Logger.LogException(exc); }
            }

            return img;
        }

        /// <summary>
        /// Direct lookup by cache key; throws KeyNotFoundException when the key is absent.
        /// </summary>
        public static Image GetImage(string key)
        {
            return Images[key];
        }

        /// <summary>
        /// Reads an embedded resource named "&lt;namespace&gt;.&lt;fileName&gt;", for example
        /// "Resources.style.css". A missing resource or a read error is logged and rethrown,
        /// wrapped with the file name.
        /// </summary>
        public static string LoadFile(string fileName, string resourceNamespace)
        {
            string content;
            try
            {
                using (Stream stream =  Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceNamespace + "." + fileName))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        content = reader.ReadToEnd();
                    }
                }
            }
            catch(Exception e)
            {
                Globals.Logger.LogException(e);
                throw new Exception("File " + fileName + " failed to load", e);
            }

            return content;
        }

        /// <summary>
        /// Throws when the key is already present.
        /// </summary>
        public static void AddImage(string key, Image image)
        {
            Images.Add(key, image);
        }

        /// <summary>
        /// Disposes the image before removing it, so callers must not use it afterwards; a missing
        /// key throws.
        /// </summary>
        public static void RemoveImage(string key)
        {
            if (ContainImage(key))
            {
                Images[key].Dispose();
                Images.Remove(key);
            }
            else
            {
                throw new Exception("Picture " + key + " failed to remove");
            }
        }

        public static bool ContainImage(string key)
        {
            return Images.ContainsKey(key);
        }

        /// <summary>
        /// Removes every entry, the fallback image included, without disposing any of them.
        /// </summary>
        public static void Clear()
        {
            Images.Clear();
        }

    }
}
