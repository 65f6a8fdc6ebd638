/*
 * Reads the FBX source path stored in each clip, clipxml or anim file named on the command line
 * and shows that FBX either in Explorer or in P4V. Main reads the local and p4 flags and
 * initialises the clip library once. It then sends each file to ProcessClip by its extension,
 * turning an anim file into a sibling clip or clipxml first. ProcessClip expands the art root from
 * the branch settings and passes the path to RunProcess, which starts the external program hidden
 * and waits for it to exit.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using RSG.Base.Configuration;
using RSG.Base.OS;
using RSG.ManagedRage;
using RSG.ManagedRage.ClipAnimation;
using RSG.SourceControl.Perforce;

namespace cliplocator
{
    class Program
    {
        private static readonly String OPTION_LOCAL = "local";
        private static readonly String OPTION_P4 = "p4";

        #region Static Function(s)
        /// <summary>
        /// Standard output is redirected and read to the end before WaitForExit, so a child that
        /// fills its output pipe cannot stall. The exit code is returned, but every caller here
        /// discards it.
        /// </summary>
        private static int RunProcess(String strExe, String strArgs)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.Arguments = strArgs;
            startInfo.FileName = strExe;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            Process p = Process.Start(startInfo);
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
        }

        private static void ProcessClip(CommandOptions options, String file, bool open_local, bool open_p4, MClip.ClipType type)
        {
            /*
             NOTE:
             FBXFile_DO_NOT_RESOURCE
             Path to the animation fbx file.
             */

            MClip clip = new MClip(type);
            clip.Load(file);
            // Only the first attribute of the property is read. If the property is missing or has
            // no attributes, the file is skipped without any message.
            MProperty prop = clip.FindProperty("FBXFile_DO_NOT_RESOURCE");
            if (prop != null && prop.GetPropertyAttributes().Count > 0)
            {
                MPropertyAttributeString clipstring = (MPropertyAttributeString)prop.GetPropertyAttributes()[0];
                if (clipstring != null)
                {
                    String path = clipstring.GetString();
                    // The whole path is lowercased before the replace, so the token matches
                    // however it was cased: "$(ART)/Walk.fbx" becomes the branch art root followed
                    // by "/walk.fbx".
                    path = path.ToLower();
                    path = path.Replace("$(art)", options.Branch.Art);

                    // If both flags are given, local wins; with neither flag, nothing is opened.
                    if (open_local)
                    {
                        // use local path
                        RunProcess("explorer", "/select, \"" + path + "\"");
                    }
                    else if (open_p4)
                    {
                        // A new Perforce connection is made for each clip. The local path is
                        // mapped to its depot name, and only the first mapping is passed to p4v
                        // -s.
                        P4 p4 = new P4();
                        p4.Connect();

                        ICollection<String> files = new List<String>();
                        files.Add(path);
                        FileMapping[] fileMappings = FileMapping.Create(p4, files.ToArray());

                        // use p4v
                        RunProcess("p4v", "-s \"" + fileMappings[0].DepotFilename + "\"");
                    }
                }
            }
        }

        static void Main(string[] args)
        {
            LongOption[] lopts = new LongOption[] {
                new LongOption(OPTION_LOCAL, LongOption.ArgType.None, "convert to xml format."),
                new LongOption(OPTION_P4, LongOption.ArgType.None, "convert to clip format.")
            };
            CommandOptions options = new CommandOptions(args, lopts);
            bool open_local = options.ContainsOption(OPTION_LOCAL);
            bool open_p4 = options.ContainsOption(OPTION_P4);
            String[] files = options.TrailingArguments.ToArray();

            // Init must run before any MClip is constructed, and it runs only once for the whole
            // run.
            MClip.Init();

            foreach (String file in files)
            {
                // Extensions are compared case-insensitively, and files with any other extension
                // are ignored.
                if ( Path.GetExtension(file).ToLower() == ".clip" )
                {
                    ProcessClip(options, file, open_local, open_p4, MClip.ClipType.Clip);
                }
                else if ( Path.GetExtension(file).ToLower() == ".clipxml" )
                {
                    ProcessClip(options, file, open_local, open_p4, MClip.ClipType.ClipXml);
                }
                else if ( Path.GetExtension(file).ToLower() == ".anim")
                {
                    // find a clip file in the same folder.
                    var clip = Path.ChangeExtension(file.ToLower(), ".clip");
                
                    // The anim path is lowercased before its extension is swapped, so "Walk.ANIM"
                    // looks for "walk.clip". A .clip sibling is preferred over .clipxml, and if
                    // neither exists the anim file is skipped.
                    if(File.Exists(clip))
                    {
                        ProcessClip(options, clip, open_local, open_p4, MClip.ClipType.Clip);
                    }
                    else
                    {
                        var xmlclip = Path.ChangeExtension(file.ToLower(), ".clipxml");
                        if(File.Exists(xmlclip))
                        {
                            ProcessClip(options, xmlclip, open_local, open_p4, MClip.ClipType.ClipXml);
                        }
                    }
                }
            }
        }
        #endregion // Static Function(s)
    }
} // cliplocator
