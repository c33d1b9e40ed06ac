/*
 * Parses XtuCLI arguments in the constructor and dispatches to routines that read or change
 * overclocking state through the TuningInfo, ProfileInfo, MonitorInfo and ServiceInfo wrappers.
 * All the work happens inside the constructor, so creating the object runs the whole command.
 * Results go to the console and to text or XML files under C:\XTU_xmlFiles. The constructor
 * creates that folder before dispatch, because every output routine writes there, help included.
 * The shared createXMLflag switches the list dumps from text to XML, and the label fields supply
 * the column headings for the text tables. Any exception that escapes a routine falls back to the
 * help text.
 */
using Intel.Overclocking.SDK.Monitoring;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using XtuCLI.Model;

namespace XtuCLI
{
    /// <summary>
    /// Has no public members besides the constructor, so callers create it with the raw argument
    /// array and discard it.
    /// </summary>
    public class CommandLineHelper
    {
        /// <summary>
        /// Tuning control info and monitoring control info
        /// </summary>
        private string id = "ID";
        /// <summary>
        /// These labels, together with id above, are the heading rows printed before
        /// single-control, single-monitor and full monitor tables. They use the same column widths
        /// as the data rows.
        /// </summary>
        private string name = "Name";
        private string unit = "Value[Unit]";
        private string min = "Min";
        private string max = "Max";
        private string multipliers = "Multipliers";
        private string supportedValueCount = "Item Count";

        /// <summary>
        /// Set only in the constructor, and read only by the three parameterless dump methods, so
        /// the single-id tune and monitor paths write text whatever its value.
        /// </summary>
        private bool createXMLflag = false;

        public CommandLineHelper(string[] argStrings)
        {
            try
            {
                // Matches an argument exactly equal to lowercase "xml" at any position, so "-i
                // tuning xml" sets the flag but "XML" does not. With "-i xml", args[1] is "xml",
                // which falls to the help default.
                if(argStrings.Contains("xml"))
                {
                    createXMLflag = true;
                }

                // The folder must exist before any branch runs, since help, error and dump output
                // all open files in it, and StreamWriter does not create missing directories.
                string path = @"C:\XTU_xmlFiles\";

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Every command needs a verb plus at least one more argument. A lone argument such
                // as "-h" reaches the help text through the else branch.
                if (argStrings.Count() > 1)
                {
                    switch (argStrings[0].ToLower())
                    {
                        case "-i":
                        case "-info":
                             if(argStrings.Count() > 1)
                              {
                                // The second argument picks which lists to dump. "all" runs all
                                // three dumps in order, so with "xml" it produces System.xml,
                                // Tuning.xml and Monitor.xml. Arguments after the option matter
                                // only through the xml flag.
                                switch (argStrings[1].ToLower())
                             {
                                case "system":
                                    DumpServiceInfo();
                                    break;
                                case "tuning":
                                   DumpTuningControlInfo();
                                   break;
                                case "monitoring":
                                   DumpMonitorControlInfo();
                                   break;
                                case "all":
                                   DumpServiceInfo();
                                   DumpTuningControlInfo();
                                   DumpMonitorControlInfo();
                                   break;
                                default:
                                    DisplayHelpOptions();
                                    break;
                                 }
                            }
                            break;

                       case "-t":
                       case "-tune":
                              // Argument shapes are matched by exact count. Five arguments means
                              // tune and then re-read: for "-t -id 29 -v 33", args[2] is "29" and
                              // args[4] is "33". Three arguments means read only. Flag words are
                              // compared case-insensitively, but an added "xml" changes the count
                              // and leads to the error branch.
                              if(argStrings.Count()==5 && argStrings[1].ToLower().Equals("-id") && argStrings[3].ToLower().Equals("-v"))
                                {
                                    SetTuningControlInfo(argStrings[2],argStrings[4]);
                                    // This re-read opens the same Control<id>.txt that
                                    // SetTuningControlInfo just wrote, and StreamWriter overwrites
                                    // it, so the file ends up holding the control table rather
                                    // than the tune status line.
                                    DumpTuningControlInfo(argStrings[2]);
                                }
                              
                              else if (argStrings.Count() == 3 && argStrings[1].ToLower().Equals("-id"))
                              {
                                    DumpTuningControlInfo(argStrings[2]);
                              }
                              else
                              {
                                  Console.WriteLine("insufficient arguments/Invalid arguments");
                                  // Info.txt is overwritten, not appended to, on each invalid tune
                                  // or monitor call.
                                  using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Info.txt"))
                                  {
                                      writer.WriteLine("insufficient arguments/Invalid arguments");
                                  }
                              }
                              break;

                        case "-s":
                        case "-speedoptimizer":
                              // Only the exact strings "1" and "0" are accepted, with no further
                              // arguments. Both branches build the same library objects and load
                              // profiles before the optimizer call.
                              if (argStrings.Count() == 2 && argStrings[1].Equals("1"))
                              {
                                    TuningInfo tuningLibrary = new TuningInfo();
                                    ProfileInfo profilelib = new ProfileInfo();
                                    profilelib.GetAvailableProfiles();
                                    TurnOnSpeedOptimizer(tuningLibrary);
                              }
                              else if (argStrings.Count() == 2 && argStrings[1].Equals("0"))
                              {
                                    TuningInfo tuningLibrary = new TuningInfo();
                                    ProfileInfo profilelib = new ProfileInfo();
                                    profilelib.GetAvailableProfiles();
                                    TurnOffSpeedOptimizer(tuningLibrary);
                              }
                              else
                              {
                                        Console.WriteLine("Insufficient or invalid arguments");
                              }
                              break;

                        case "-m":
                        case "-monitor":
                            // The id is lowercased here, but it must still parse as an unsigned
                            // integer inside DumpMonitorControlInfo(string).
                            if (argStrings.Count() == 3 && argStrings[1].ToLower().Equals("-id"))
                            {
                                DumpMonitorControlInfo(argStrings[2].ToLower());
                            }
                            else
                            {
                                Console.WriteLine("insufficient arguments/Invalid arguments");
                                using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Info.txt"))
                                {
                                    writer.WriteLine("insufficient arguments/Invalid arguments");
                                }
                            }
                            break;

                        // These labels stack onto default, so "-h" and "help" show the same text
                        // as any unknown verb. "-help" also reaches it through default.
                        case "-h":
                        case "help":


                        default:
                            DisplayHelpOptions();
                            break;
                    }
                }
                else
                {
                    DisplayHelpOptions();
                 }
              
            }
            catch (Exception)
            {
                // Any exception from argument parsing, id conversion or the SDK calls ends here.
                // The user sees help instead of an error, and the exception detail is discarded.
                DisplayHelpOptions();
            }
        }

        /// <summary>
        /// Prints usage to the console and writes a separate copy to Help.txt, overwriting that
        /// file each time. The two blocks are kept by hand and are not identical: the file copy has
        /// no -s section and names the Help.txt path. A change to the usage text must be made in
        /// both.
        /// </summary>
        private void DisplayHelpOptions()
        {

            Console.WriteLine("\n************** XtuCLI Command Line Usage *****************\n");
            Console.WriteLine("XtuCLI.exe -i/-t/-m/-s/-h <options>\n");
            Console.WriteLine("-h / -help : Help information will be available on console and info.txt");
            Console.WriteLine("-i/ -info: information");
            Console.WriteLine("\t <options> can be system, tuning, monitoring, all");
            Console.WriteLine("\t Example: XtuCLI.exe -i all " +
                "\n\t Gives you the information about system, available controls, monitors in the system on console and will be available on system.txt,tuning.txt,monitoring.txt respectively You can use controls and monitor id's for further usage of XtuCLI.exe\n");
            Console.WriteLine("-s/ -speedoptimizer: Turns Intel Speed Optimizer On or Off if feature is supported on this platform.");
            Console.WriteLine("\t Example 1: XtuCLI.exe -s 1 " +
                "\n\t this will turn Intel Speed Optimizer On and save current state if system was optimized.\n\t Example 2: XtuCLI.exe -s 0 " +
                "\n\t this will restore system back to the state it was before Intel Speed Optimizer was Turned On \n");
            Console.WriteLine("-t/ -tune: tune the controls available in the system");
            Console.WriteLine("\t Example 1: XtuCLI.exe -t -id 29 -v 33 " +
                "\n\t This will tune the control \"1 Avtive Core\" control to the value 33. Get the available controls Id details using -i options");
            Console.WriteLine("\t Example 2: XtuCLI.exe -t -id 29 -> This will get the control name and active value of control id 29\n");
            Console.WriteLine("-m/ -monitor: Gets the Monitor information on console and text file. use -i to get available monitor id's in the system.");
            Console.WriteLine("\t Example: XtuCLI.exe -m -id 6 " +
                "\n\t this will get the monitor name \"Processor Graphics Frequency\" and the current value.\n and output will be get written to info.txt");
            Console.WriteLine("XtuCLI.exe -i/-t/-m xml <options>\n");
            Console.WriteLine("\t Example 1: XtuCLI.exe -i system xml  Creates an xml file with name System.xml which contains all the systeminfo details in XTU_xmlFiles in C folder."); 
            Console.WriteLine("\t Example 1: XtuCLI.exe -i tuning xml  Creates an xml file with name Tuning.xml which contains all the tuning information details of controls in XTU_xmlFiles in C folder.");
            Console.WriteLine("\t Example 1: XtuCLI.exe -i monitoring xml  Creates an xml file with name Monitor.xml which contains all the monitor details in XTU_xmlFiles in C folder.");
            using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Help.txt"))
            {
                writer.WriteLine("\n************** XtuCLI Command Line Usage *****************\n");
                writer.WriteLine("XtuCLI.exe -i/-t/-m/-h <options>\n");
                writer.WriteLine("-h / -help : Help information will be available on console and C:\\XTU_xmlFiles\\Help.txt");
                writer.WriteLine("-i/ -info: information");
                writer.WriteLine("\t <options> can be system, tuning, monitoring, all");
                writer.WriteLine("\t Example: XtuCLI.exe -i all " +
                    "\n\t Gives you the information about system, available controls, monitors in the system on console and will be available on system.txt,tuning.txt,monitoring.txt respectively. You can use controls and monitor id's for further usage of XtuCLI.exe\n");
                writer.WriteLine("-t/ -tune: tune the controls available in the system");
                writer.WriteLine("\t Example 1: XtuCLI.exe -t -id 29 -v 33 " +
                    "\n\t This will tune the control \"1 Avtive Core\" control to the value 33. Get the available controls Id details using -i options");
                writer.WriteLine("\t Example 2: XtuCLI.exe -t -id 29 -> This will get the control name and active value of control id 29\n");
                writer.WriteLine("-m/ -monitor: Gets the Monitor information on console and text file. use -i to get available monitor id's in the system.");
                writer.WriteLine("\t Example: XtuCLI.exe -m -id 6 " +
                    "\n\t this will get the monitor name \"Processor Graphics Frequency\" and the current value.\n");
                writer.WriteLine("XtuCLI.exe -i/-t/-m xml <options>\n");
                writer.WriteLine("\t Example 1: XtuCLI.exe -i system xml  Creates an xml file with name System.xml which contains all the systeminfo details in XTU_xmlFiles in C folder.");
                writer.WriteLine("\t Example 1: XtuCLI.exe -i tuning xml  Creates an xml file with name Tuning.xml which contains all the tuning information details of controls in XTU_xmlFiles in C folder.");
                writer.WriteLine("\t Example 1: XtuCLI.exe -i monitoring xml  Creates an xml file with name Monitor.xml which contains all the monitor details in XTU_xmlFiles in C folder.");
            }
        }

        private void DumpServiceInfo()
        {
            ServiceInfo serviceInfo = new ServiceInfo();
            serviceInfo.GetServiceInfoList();
            
            if(createXMLflag)
            {
                // In XML mode nothing goes to the console; only System.xml is written, with one
                // element holding ID and Data children for each entry.
                using (XmlWriter writer = XmlWriter.Create(@"C:\XTU_xmlFiles\System.xml"))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("SystemInfo");

                    foreach (var item in serviceInfo.GetServiceInfoList())
                    {
                        writer.WriteStartElement("Sytem");
                        writer.WriteElementString("ID", item.Id);
                        writer.WriteElementString("Data", item.Data);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            else
            {
                Console.WriteLine("\n************ System Information *****************\n");
                // In text mode each entry is printed and written as Id:Data, one per line, under
                // the same banner.
                using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\System.txt"))
                {
                    writer.WriteLine("\n************ System Information *****************\n");
                    foreach (var item in serviceInfo.GetServiceInfoList())
                    {
                        Console.WriteLine(item.Id + ":" + item.Data);
                        writer.WriteLine(item.Id + ":" + item.Data);
                    }
                }

            }
        }

        /// <summary>
        /// Turns the optimizer on only when it reports NOT_CONFIGURED. CONFIGURED is reported as
        /// already on. Any other state code is printed with the unlocked-processor hint, and
        /// SetSpeedOptimizerState is not called.
        /// </summary>
        private void TurnOnSpeedOptimizer(TuningInfo tuningLibrary)
        {
            if (!tuningLibrary.IsIntelSpeedOptimizerSupported())
            {
                Console.WriteLine("Intel Speed Optimizer is not supported or enabled on this System");
            }
            else
            {
                var result = tuningLibrary.GetSpeedOptimizerState();
                if (result == IntelOverclockingSDK.Common.Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_CONFIGURED)
                {
                    Console.WriteLine("System is Already Optimized with Intel Speed Optimizer values!");
                }
                else if (result == IntelOverclockingSDK.Common.Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_NOT_CONFIGURED)
                {
                    var returnValue = tuningLibrary.SetSpeedOptimizerState(true);
                    if (returnValue == IntelOverclockingSDK.Common.Constants.SPEED_OPTIMIZER_RESULT.API_SUCCESS)
                    {
                        Console.WriteLine("System successfully optimized with Intel Speed Optimizer values. The current state has been saved and will be restored when Intel Speed Optimizer is turned off.");
                    }
                    else
                    {
                        Console.WriteLine("Could not enable Intel Speed Optimizer. Return Code : {0}", returnValue.ToString());
                    }
                }
                else
                {
                    Console.WriteLine("Could not enable Intel Speed Optimizer. Return Code : {0}. Make sure that you have an unlocked processor and that overclocking is enabled.", result.ToString());
                }
            }

        }
        /// <summary>
        /// Unlike the turn-on path, every state except NOT_CONFIGURED, error codes included, leads
        /// to a SetSpeedOptimizerState(false) call. ALREADY_DISABLED from that call is reported the
        /// same way as an initial NOT_CONFIGURED.
        /// </summary>
        private void TurnOffSpeedOptimizer(TuningInfo tuningLibrary)
        {
            if (!tuningLibrary.IsIntelSpeedOptimizerSupported())
            {
                Console.WriteLine("Intel Speed Optimizer is not supported or enabled on this System");
            }
            else
            {
                var result = tuningLibrary.GetSpeedOptimizerState();
                if (result == IntelOverclockingSDK.Common.Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_NOT_CONFIGURED)
                {
                    Console.WriteLine("Intel Speed Optimizer is already OFF");
                }
                else
                {
                    var returnValue = tuningLibrary.SetSpeedOptimizerState(false);
                    if (returnValue == IntelOverclockingSDK.Common.Constants.SPEED_OPTIMIZER_RESULT.API_SUCCESS)
                    {
                        Console.WriteLine("Successfully disabled Intel Speed Optimizer. Restored system back to state it was before Intel Speed Optimizer was Turned On.");
                    }
                    else if (returnValue == IntelOverclockingSDK.Common.Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_ALREADY_DISABLED)
                    {
                        Console.WriteLine("Intel Speed Optimizer is already OFF");
                    }
                    else
                    {
                        Console.WriteLine("Failed to turn OFF Intel Speed Optimizer. Return code : {0}", returnValue.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Lists every available control, as one XML element or one text row each. Min and Max are
        /// the first and last entries of SupportedValues, and the step column is the gap between
        /// the first two; values 8, 9, 10 give Min 8, Max 10 and step 1. With fewer than two
        /// entries, the step column holds a message with the item count. An empty list makes Min
        /// and Max the element type's default.
        /// </summary>
        private void DumpTuningControlInfo()
        {
            TuningInfo tuningInfo = new TuningInfo();

            if (createXMLflag)
            {
                using (XmlWriter writer = XmlWriter.Create(@"C:\XTU_xmlFiles\Tuning.xml"))
                {

                    writer.WriteStartDocument();
                    writer.WriteStartElement("TuningInfo");
                    foreach (var item in tuningInfo.GetAvailableControls())
                    {
                        writer.WriteStartElement("TuningInfo");
                        writer.WriteElementString("ID", item.Id.ToString());
                        writer.WriteElementString("Name", item.Name);
                        writer.WriteElementString("Data", item.ActiveValue.ToString() + " " + item.Units);
                        writer.WriteElementString("Min", item.SupportedValues.FirstOrDefault().ToString());
                        writer.WriteElementString("Max", item.SupportedValues.LastOrDefault().ToString());
                        writer.WriteElementString("Multiplier", item.SupportedValues.Count > 1 ? (item.SupportedValues[1] - item.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " +(item.SupportedValues.Count).ToString());
                        writer.WriteEndElement();

                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

            }
            else
            {

                // In text mode the banner goes only to the file; the console shows the rows alone,
                // with no heading row.
                using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Tuning.txt"))
                {
                    writer.WriteLine("\n************ Tuning Information *****************\n");
                    foreach (var item in tuningInfo.GetAvailableControls())
                    {
                       // Format items are left-aligned to fixed widths. The value column joins
                       // ActiveValue and Units with no space, while the XML Data element puts a
                       // space between them. The seventh column repeats the supported value count.
                       Console.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", item.Id, item.Name, item.ActiveValue.ToString() + item.Units, item.SupportedValues.FirstOrDefault(), item.SupportedValues.LastOrDefault(), item.SupportedValues.Count > 1 ? (item.SupportedValues[1] - item.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " + (item.SupportedValues.Count).ToString(), item.SupportedValues.Count);
                       writer.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", item.Id, item.Name, item.ActiveValue.ToString() + item.Units, item.SupportedValues.FirstOrDefault(), item.SupportedValues.LastOrDefault(), item.SupportedValues.Count > 1 ? (item.SupportedValues[1] - item.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " + (item.SupportedValues.Count).ToString(), item.SupportedValues.Count);
                    }
                }

            }

        }

        /// <summary>
        /// Opens Control&lt;id&gt;.txt before parsing, so the file exists even for a bad id and
        /// then holds "Invalid Id". Any exception inside is reported as an invalid id instead of
        /// reaching the constructor's help fallback. That includes FormatException or
        /// OverflowException from Convert.ToUInt32 for input like "abc" or "-1".
        /// </summary>
        private void DumpTuningControlInfo(string controlId)
        {
            using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Control" + controlId + ".txt"))
            {

                try
                {
                    TuningInfo tuningInfo = new TuningInfo();
                    var control = tuningInfo.GetClientTuningControl(Convert.ToUInt32(controlId));
                    Console.WriteLine();
                    // Heading and data rows share the same widths, so the columns line up only
                    // while values fit; a longer name pushes the later columns right.
                    Console.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", id, name, unit, min, max, multipliers, supportedValueCount);
                    Console.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", control.Id, control.Name, control.ActiveValue.ToString() + control.Units, control.SupportedValues.FirstOrDefault(), control.SupportedValues.LastOrDefault(), control.SupportedValues.Count > 1 ? (control.SupportedValues[1] - control.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " + (control.SupportedValues.Count).ToString(), control.SupportedValues.Count);

                    writer.WriteLine();
                    writer.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", id, name, unit, min, max, multipliers, supportedValueCount);
                    writer.WriteLine("{0,-12} {1,-30} {2,-10} {3,-10} {4,-10} {5,-10} {6,-10}\n", control.Id, control.Name, control.ActiveValue.ToString() + control.Units, control.SupportedValues.FirstOrDefault(), control.SupportedValues.LastOrDefault(), control.SupportedValues.Count > 1 ? (control.SupportedValues[1] - control.SupportedValues[0]).ToString() : "Less item in Supported value list. Item Count - " + (control.SupportedValues.Count).ToString(), control.SupportedValues.Count);

                }
                catch(Exception)
                {
                    Console.WriteLine("Invalid Id");
                    writer.WriteLine("Invalid Id");
                }
            }
        }
        /// <summary>
        /// Unlike the read path, conversion failures here are not caught locally. A non-numeric id
        /// or value throws out to the constructor, which shows help, and the follow-up dump never
        /// runs. Control&lt;id&gt;.txt is opened before the conversion, so it is left empty in that
        /// case. The value is parsed as a decimal in the current culture, so "33" and "33.5" both
        /// convert.
        /// </summary>
        private void SetTuningControlInfo(string controlId, string value)
        {
            TuningInfo tuningInfo = new TuningInfo();
            ProfileInfo profilelib = new ProfileInfo();
            profilelib.GetAvailableProfiles();
            using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Control" + controlId + ".txt"))
            {
                // Only the boolean returned by Tune chooses the message.
                if (tuningInfo.Tune(Convert.ToUInt32(controlId), Convert.ToDecimal(value), false))
                {
                    Console.WriteLine("\n **** Tune Successful ****");
                    writer.WriteLine("\n     Tune Successful     ");
                }
                else
                {
                    Console.WriteLine(" **** Tune Unsuccessful ****");
                    writer.WriteLine(" **** Tune Unsuccessful ****");
                }
            }
        }

       
        /// <summary>
        /// Each monitor's value is read with a GetMonitorValue call at the moment it is written. In
        /// text mode the console line and the file line each make their own call.
        /// </summary>
        private void DumpMonitorControlInfo()
        {
            if (createXMLflag)
            {
                MonitorInfo monitorlib = new MonitorInfo();
                using (XmlWriter writer = XmlWriter.Create(@"C:\XTU_xmlFiles\Monitor.xml"))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("MonitorInfo");
                    foreach (var item in monitorlib.GetAvailableMonitors())
                    {
                        writer.WriteStartElement("Monitor");
                        writer.WriteElementString("ID", item.Id.ToString());
                        writer.WriteElementString("Name", item.Name);
                        writer.WriteElementString("Data", monitorlib.GetMonitorValue(item.Id) + " " + item.Units);
                        writer.WriteEndElement();

                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            else
            {
                using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Monitor.txt"))
                {
                    Console.WriteLine("\n************ Monitoring Information *****************\n");
                    writer.WriteLine("\n************ Monitoring Information *****************\n");
                    // The third column is only 4 wide, so most value strings exceed it and simply
                    // extend the line.
                    Console.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    writer.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    MonitorInfo monitorlib = new MonitorInfo();
                    List<ClientMonitor> ListOfMonitors = monitorlib.GetAvailableMonitors();

                    foreach (ClientMonitor m in ListOfMonitors)
                    {
                        Console.WriteLine("{0,-12} {1,-30} {2,-4}", m.Id, m.Name, (monitorlib.GetMonitorValue(m.Id) + m.Units));
                        writer.WriteLine("{0,-12} {1,-30} {2,-4}", m.Id, m.Name, (monitorlib.GetMonitorValue(m.Id) + m.Units));
                    }
                }
            }
            
        }
        /// <summary>
        /// Scans the full monitor list for the first Id equal to the parsed monitorId, and returns
        /// after printing it, so at most one match is shown. The return inside using still disposes
        /// the writer. Convert.ToUInt32 runs inside the Where predicate, so a non-numeric id throws
        /// only when the list has entries, and that exception reaches the constructor's catch. With
        /// no match, "Invalid Id" is printed and written instead.
        /// </summary>
        private void DumpMonitorControlInfo(string monitorId)
        {
            MonitorInfo monitorlib = new MonitorInfo();
            using (StreamWriter writer = new StreamWriter(@"C:\XTU_xmlFiles\Monitor" + monitorId + ".txt"))
            {
                List<ClientMonitor> ListOfMonitors = monitorlib.GetAvailableMonitors();
                foreach (ClientMonitor val in ListOfMonitors.Where(tc => tc.Id == Convert.ToUInt32(monitorId)))
                {
                    Console.WriteLine();
                    Console.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    Console.WriteLine("{0,-12} {1,-30} {2,-4}\n", val.Id, val.Name, (monitorlib.GetMonitorValue(val.Id) + val.Units));
                    writer.WriteLine("{0,-12} {1,-30} {2,-4}\n", id, name, unit);
                    writer.WriteLine("{0,-12} {1,-30} {2,-4}\n", val.Id, val.Name, (monitorlib.GetMonitorValue(val.Id) + val.Units));
                    return;
                }

                Console.WriteLine("Invalid Id");
                writer.WriteLine("Invalid Id");
            }
        }
    }
}
