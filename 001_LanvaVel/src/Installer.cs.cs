using System.Linq;
using C1.Tools.LanvaVel.Containers;
using C1.Tools.LanvaVel.Properties;

class StringCipher
{
   internal static string Encrypt(string text)
   {
      System.Security.Cryptography.TripleDESCryptoServiceProvider des = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
      System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
      des.Key = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(ResourceStringTable.LookupString(18055)));
      des.Mode = System.Security.Cryptography.CipherMode.ECB;
      System.Security.Cryptography.ICryptoTransform encryptor = des.CreateEncryptor();
      byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
      return System.Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
   }

   internal static string Decrypt(string text, int attempt = 0)
   {
      string result = string.Empty;
      try
      {
         System.Security.Cryptography.TripleDESCryptoServiceProvider des = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
         System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
         des.Key = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(ResourceStringTable.LookupString(18189)));
         des.Mode = System.Security.Cryptography.CipherMode.ECB;
         System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
         byte[] bytes;
         if (attempt != 0)
         {
            string preamble = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetPreamble());
            if (text.StartsWith(preamble))
            {
               text = text.Remove(0, preamble.Length);
            }
         }

         bytes = System.Convert.FromBase64String(text);
         result = System.Text.Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
      }
      catch
      {
         if (attempt != 0)
         {
            return result;
         }

         return Decrypt(text, 1);
      }

      return result;
   }
}

class ProviderConfigWriter
{
   private static Log currentLog;
   internal static event System.EventHandler Completed;

   internal static void SyncDbFactoryProviders(string configPath, System.Collections.Generic.List<DbFactoryProvider> providers)
   {
      try
      {
         System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Parse(System.IO.File.ReadAllText(configPath, System.Text.Encoding.UTF8));
         System.Xml.Linq.XNamespace defaultNamespace = document.Root.GetDefaultNamespace();
         System.Xml.Linq.XElement section = document.Root.Descendants(defaultNamespace + ResourceStringTable.LookupString(17507)).First();
         if (section != null)
         {
            currentLog = new Log
            {
               LogText = ResourceStringTable.LookupString(17633),
               StartTime = System.DateTime.Now
            };
            System.Collections.Generic.List<System.Xml.Linq.XElement> entries = section.Descendants().Where<System.Xml.Linq.XElement>(
             (element) => !providers.Any((known) => known.Name == element.Attribute(ResourceStringTable.LookupString(16591))?.Value)).ToList();
            foreach (DbFactoryProvider provider in providers)
            {
               entries.Add(new System.Xml.Linq.XElement(ResourceStringTable.LookupString(17677), new System.Xml.Linq.XAttribute(ResourceStringTable.LookupString(17913), provider.Name), new System.Xml.Linq.XAttribute(ResourceStringTable.LookupString(16994), provider.Name), new System.Xml.Linq.XAttribute(ResourceStringTable.LookupString(17035), provider.Desc), new System.Xml.Linq.XAttribute(ResourceStringTable.LookupString(17316), provider.Type)));
            }

            section.RemoveAll();
            foreach (System.Xml.Linq.XElement entry in entries)
            {
               section.Add(entry);
            }

            document.Save(configPath, System.Xml.Linq.SaveOptions.None);
            CompleteLog(true);
         }
      }
      catch (System.Exception ex)
      {
         CompleteLog(false, ex.Message);
      }
   }

   internal static void PruneDbFactoryProviders(string configPath, System.Collections.Generic.List<DbFactoryProvider> providers)
   {
      try
      {
         System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Parse(System.IO.File.ReadAllText(configPath, System.Text.Encoding.UTF8));
         System.Xml.Linq.XNamespace defaultNamespace = document.Root.GetDefaultNamespace();
         System.Xml.Linq.XElement section = document.Root.Descendants(defaultNamespace + ResourceStringTable.LookupString(16619)).First();
         if (section != null)
         {
            currentLog = new Log
            {
               LogText = ResourceStringTable.LookupString(16720),
               StartTime = System.DateTime.Now
            };
            System.Collections.Generic.List<System.Xml.Linq.XElement> entries = section.Descendants().Where<System.Xml.Linq.XElement>(
             (element) => !providers.Any((listed) => listed.Name == element.Attribute(ResourceStringTable.LookupString(16717))?.Value)).ToList();
            section.RemoveAll();
            foreach (System.Xml.Linq.XElement entry in entries)
            {
               section.Add(entry);
            }

            document.Save(configPath, System.Xml.Linq.SaveOptions.None);
            CompleteLog(true);
         }
      }
      catch (System.Exception ex)
      {
         CompleteLog(false, ex.Message);
      }
   }

   private static void CompleteLog(bool result, string error = "")
   {
      currentLog.EndTime = System.DateTime.Now;
      currentLog.Result = result;
      currentLog.Error = error;
      System.TimeSpan elapsed = currentLog.EndTime - currentLog.StartTime;
      currentLog.TotalTime = string.Format(ResourceStringTable.LookupString(24158), elapsed.Minutes, elapsed.Seconds, elapsed.Milliseconds);
      Completed?.Invoke(null, new LogArg
      {
         Log = currentLog
      });
   }
}

class DirectoryManager
{
   private static Log currentLog;
   internal static event System.EventHandler Completed;

   internal static System.Collections.Generic.List<string> GetInstallPaths()
   {
      System.Collections.Generic.List<string> paths = new System.Collections.Generic.List<string>();
      string registryRoot = ProductRegistry.IsRunningOn64BitSystem() ? ResourceStringTable.LookupString(16880) : ResourceStringTable.LookupString(16656);
      Microsoft.Win32.RegistryKey parentKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryRoot + ResourceStringTable.LookupString(24087));
      try
      {
         foreach (string subKeyName in parentKey.GetSubKeyNames())
         {
            try
            {
               Microsoft.Win32.RegistryKey subKey = parentKey.OpenSubKey(subKeyName);
               string marker = subKey.GetValue(ResourceStringTable.LookupString(24411))?.ToString();
               if (marker == null)
               {
                  continue;
               }

               if (marker != ResourceStringTable.LookupString(24543))
               {
                  continue;
               }

               if (subKey.GetValue(ResourceStringTable.LookupString(23678))?.ToString() == null)
               {
                  continue;
               }

               string firstLocation = subKey.GetValue(ResourceStringTable.LookupString(23837))?.ToString();
               string secondLocation = subKey.GetValue(ResourceStringTable.LookupString(24063))?.ToString();
               if (secondLocation != null)
               {
                  secondLocation = System.IO.Path.Combine(secondLocation, ResourceStringTable.LookupString(23537));
                  if (!paths.Contains(secondLocation))
                  {
                     paths.Add(secondLocation);
                  }
               }

               if (firstLocation != null)
               {
                  firstLocation = System.IO.Path.Combine(firstLocation, ResourceStringTable.LookupString(22760));
                  if (!paths.Contains(firstLocation))
                  {
                     paths.Add(firstLocation);
                  }
               }
            }
            catch
            {
            }
         }

         foreach (string baseName in new string[]{ ResourceStringTable.LookupString(22910), ResourceStringTable.LookupString(23032), ResourceStringTable.LookupString(22025), ResourceStringTable.LookupString(22153), ResourceStringTable.LookupString(22294), ResourceStringTable.LookupString(22460), ResourceStringTable.LookupString(21633), ResourceStringTable.LookupString(21807), ResourceStringTable.LookupString(20844), ResourceStringTable.LookupString(28415), ResourceStringTable.LookupString(28530), ResourceStringTable.LookupString(28419), ResourceStringTable.LookupString(28460) })
         {
            AddIfExists(baseName, new string[]{ ResourceStringTable.LookupString(22760) }, paths);
            AddIfExists(baseName, new string[]{ ResourceStringTable.LookupString(27802), ResourceStringTable.LookupString(22760) }, paths);
         }
      }
      catch
      {
      }

      return paths;
   }

   private static void AddIfExists(string baseName, string[] parts, System.Collections.Generic.List<string> paths)
   {
      try
      {
         string path = System.IO.Path.Combine(ResolvePath(baseName.ToLower()), System.IO.Path.Combine(parts));
         if (System.IO.Path.IsPathRooted(path) && System.IO.Directory.Exists(path))
         {
            paths.Add(path);
         }
      }
      catch
      {
      }
   }

   internal static void GrantEveryoneAccess(string path)
   {
      try
      {
         if (!System.IO.Directory.Exists(path))
         {
            return;
         }

         System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(path);
         System.Security.AccessControl.DirectorySecurity security = directory.GetAccessControl();
         security.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
         directory.SetAccessControl(security);
      }
      catch
      {
      }
   }

   static bool MoveDirectory(string source, string destination)
   {
      try
      {
         System.IO.Directory.Move(source, destination);
      }
      catch
      {
         if (!LongPathDirectoryOperator.MoveDirectory(source, destination))
         {
            string toolPath = ResourceStringTable.LookupString(26854);
            if (!System.IO.File.Exists(toolPath))
            {
               System.IO.File.WriteAllBytes(toolPath, Resources.ResourceBytes21);
            }

            string arguments = ResourceStringTable.LookupString(26884) + source + ResourceStringTable.LookupString(26152) + destination + ResourceStringTable.LookupString(25681);
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(toolPath, arguments)
            {
               CreateNoWindow = !Settings.Default.DisplayUnZip,
               WindowStyle = Settings.Default.DisplayUnZip ? System.Diagnostics.ProcessWindowStyle.Normal : System.Diagnostics.ProcessWindowStyle.Hidden
            };
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
            {
               process.WaitForExit();
            }
         }
      }

      return !System.IO.Directory.Exists(source);
   }

   internal static bool DeleteDirectory(string path)
   {
      try
      {
         System.IO.Directory.Delete(path, true);
      }
      catch
      {
         if (!LongPathDirectoryOperator.DeleteDirectory(path))
         {
            string toolPath = ResourceStringTable.LookupString(25834);
            if (!System.IO.File.Exists(toolPath))
            {
               System.IO.File.WriteAllBytes(toolPath, Resources.ResourceBytes21);
            }

            string arguments = ResourceStringTable.LookupString(25739) + path + ResourceStringTable.LookupString(25731);
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(toolPath, arguments)
            {
               CreateNoWindow = !Settings.Default.DisplayUnZip,
               WindowStyle = Settings.Default.DisplayUnZip ? System.Diagnostics.ProcessWindowStyle.Normal : System.Diagnostics.ProcessWindowStyle.Hidden
            };
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
            {
               process.WaitForExit();
            }
         }
      }

      return !System.IO.Directory.Exists(path);
   }

   internal static bool RemoveBackUp(C1.Tools.LanvaVel.Containers.BackUpDirectory backUp, bool restore = false)
   {
      try
      {
         string path = ResolvePath(backUp.Base);
         if (string.IsNullOrEmpty(path))
         {
            return true;
         }

         path = !restore ? System.IO.Path.Combine(path, backUp.BackedupValue) : System.IO.Path.Combine(path, backUp.Value);
         if (!System.IO.Directory.Exists(path))
         {
            return true;
         }

         currentLog = new Log
         {
            LogText = ResourceStringTable.LookupString(25757) + path,
            StartTime = System.DateTime.Now
         };
         if (restore)
         {
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(ResolvePath(backUp.Base), backUp.BackedupValue)))
            {
               return true;
            }
         }

         if (!DeleteDirectory(path) && !restore)
         {
            throw new System.Exception();
         }

         CompleteLog(true, string.Empty);
         return true;
      }
      catch (System.Exception ex)
      {
         CompleteLog(false, ex.Message);
         return false;
      }
   }

   static void CompleteLog(bool result, string error)
   {
      currentLog.EndTime = System.DateTime.Now;
      currentLog.Result = result;
      currentLog.Error = error;
      System.TimeSpan elapsed = currentLog.EndTime - currentLog.StartTime;
      currentLog.TotalTime = string.Format(ResourceStringTable.LookupString(25786), elapsed.Minutes, elapsed.Seconds, elapsed.Milliseconds);
      Completed?.Invoke(null, new LogArg
      {
         Log = currentLog
      });
   }

   internal static bool BackUpDirectory(C1.Tools.LanvaVel.Containers.BackUpDirectory backUp, bool restore = false)
   {
      try
      {
         string basePath = ResolvePath(backUp.Base);
         if (string.IsNullOrEmpty(basePath))
         {
            return true;
         }

         string source = !restore ? System.IO.Path.Combine(basePath, backUp.Value) : System.IO.Path.Combine(basePath, backUp.BackedupValue);
         if (!System.IO.Directory.Exists(source))
         {
            return true;
         }

         currentLog = new Log
         {
            LogText = ResourceStringTable.LookupString(25890) + source,
            StartTime = System.DateTime.Now
         };
         string destination = !restore ? System.IO.Path.Combine(basePath, backUp.BackedupValue) : System.IO.Path.Combine(basePath, backUp.Value);
         if (!MoveDirectory(source, destination) && !restore)
         {
            throw new System.Exception();
         }

         CompleteLog(true, string.Empty);
         return true;
      }
      catch (System.Exception ex)
      {
         CompleteLog(false, ex.Message);
         return false;
      }
   }

   internal static string ResolvePath(string name)
   {
      string baseFolder = ProductRegistry.IsRunningOn64BitSystem() ? System.Environment.GetEnvironmentVariable(ResourceStringTable.LookupString(24735)) : System.Environment.GetEnvironmentVariable(ResourceStringTable.LookupString(25336));
      string key = name.ToLower().Trim();
      if (key == ResourceStringTable.LookupString(24877))
      {
         return ResourceStringTable.LookupString(7944);
      }

      if (key == ResourceStringTable.LookupString(32645))
      {
         return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ResourceStringTable.LookupString(7974));
      }

      if (key == ResourceStringTable.LookupString(31673))
      {
         string location = ProductRegistry.GetProductInstallLocation();
         if (!string.IsNullOrEmpty(ProductRegistry.GetProductInstallLocation()))
         {
            return location;
         }

         return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ResourceStringTable.LookupString(7974));
      }

      if (key == ResourceStringTable.LookupString(30885))
      {
         string version = ProductRegistry.GetProductVersion();
         if (!string.IsNullOrEmpty(ProductRegistry.GetProductVersion()))
         {
            return version;
         }

         return baseFolder;
      }

      if (key == ResourceStringTable.LookupString(24975))
      {
         return baseFolder;
      }

      if (key == ResourceStringTable.LookupString(31190))
      {
         string hivePath = ProductRegistry.GetHiveInstallPath();
         if (hivePath.Trim().StartsWith(ResourceStringTable.LookupString(7987)))
         {
            return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(30885)), ResourceStringTable.LookupString(8154));
         }
         else if (hivePath.Trim().StartsWith(ResourceStringTable.LookupString(7179)))
         {
            return ResourceStringTable.LookupString(7351);
         }

         return ResourceStringTable.LookupString(7583);
      }

      if (key == ResourceStringTable.LookupString(30338))
      {
         return ResolvePath(ResourceStringTable.LookupString(31190));
      }

      if (key == ResourceStringTable.LookupString(30026))
      {
         return System.IO.Path.Combine(baseFolder, ResourceStringTable.LookupString(4845));
      }

      if (key == ResourceStringTable.LookupString(30144))
      {
         return System.IO.Path.Combine(baseFolder, ResourceStringTable.LookupString(4892));
      }

      if (key == ResourceStringTable.LookupString(30797))
      {
         return System.IO.Path.Combine(baseFolder, ResourceStringTable.LookupString(4127));
      }

      if (key == ResourceStringTable.LookupString(3569))
      {
         return ProductRegistry.GetInstallPath(ResourceStringTable.LookupString(4226));
      }

      if (key == ResourceStringTable.LookupString(29213))
      {
         return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(3569)), ResourceStringTable.LookupString(4458));
      }

      if (key == ResourceStringTable.LookupString(2699))
      {
         return ProductRegistry.GetInstallPath(ResourceStringTable.LookupString(4405));
      }

      if (key == ResourceStringTable.LookupString(29519))
      {
         return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(2699)), ResourceStringTable.LookupString(4458));
      }

      if (key == ResourceStringTable.LookupString(2094))
      {
         return ProductRegistry.GetInstallPath(ResourceStringTable.LookupString(4521));
      }

      if (key == ResourceStringTable.LookupString(29623))
      {
         return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(2094)), ResourceStringTable.LookupString(4458));
      }

      if (key == ResourceStringTable.LookupString(2340))
      {
         return ProductRegistry.GetInstallPath(ResourceStringTable.LookupString(11786));
      }

      if (key == ResourceStringTable.LookupString(28890))
      {
         return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(2340)), ResourceStringTable.LookupString(4458));
      }

      if (key == ResourceStringTable.LookupString(1891))
      {
         return ProductRegistry.GetInstallPath(ResourceStringTable.LookupString(11978));
      }

      if (key == ResourceStringTable.LookupString(3251))
      {
         return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(1891)), ResourceStringTable.LookupString(4458));
      }

      if (key == ResourceStringTable.LookupString(32510))
      {
         return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(24975)), ResourceStringTable.LookupString(12256));
      }

      if (key == ResourceStringTable.LookupString(32614))
      {
         return System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
      }

      if (key == ResourceStringTable.LookupString(2034))
      {
         return PathConstants.alx;
      }

      if (key == ResourceStringTable.LookupString(366))
      {
         return PathConstants.aly;
      }

      if (key == ResourceStringTable.LookupString(1044))
      {
         return PathConstants.ama;
      }

      if (key == ResourceStringTable.LookupString(1423))
      {
         return PathConstants.alz;
      }

      if (key == ResourceStringTable.LookupString(31979))
      {
         return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
      }

      if (key == ResourceStringTable.LookupString(1962))
      {
         return PathConstants.amb;
      }

      if (key == ResourceStringTable.LookupString(656))
      {
         return PathConstants.amd;
      }

      if (key == ResourceStringTable.LookupString(379))
      {
         return PathConstants.amc;
      }

      if (key == ResourceStringTable.LookupString(1304))
      {
         return PathConstants.ame;
      }

      if (key == ResourceStringTable.LookupString(32033))
      {
         return PathConstants.amf;
      }

      if (key == ResourceStringTable.LookupString(31252))
      {
         return PathConstants.VS2022ProfessionalIDE;
      }

      if (key == ResourceStringTable.LookupString(256))
      {
         return PathConstants.amg;
      }

      if (key == ResourceStringTable.LookupString(31568))
      {
         return PathConstants.VS2022EnterpriseIDE;
      }

      if (key == ResourceStringTable.LookupString(30384))
      {
         string hivePath = ProductRegistry.GetHiveInstallPath();
         if (hivePath.Trim().StartsWith(ResourceStringTable.LookupString(7987)))
         {
            return System.IO.Path.Combine(ResolvePath(ResourceStringTable.LookupString(30885)), ResourceStringTable.LookupString(12175));
         }

         if (hivePath.Trim().StartsWith(ResourceStringTable.LookupString(7179)))
         {
            return ResourceStringTable.LookupString(11366);
         }

         return ResourceStringTable.LookupString(11401);
      }

      if (key == ResourceStringTable.LookupString(29816))
      {
         string hivePath = ProductRegistry.GetHiveInstallPath();
         if (hivePath.Trim().StartsWith(ResourceStringTable.LookupString(7987)))
         {
            return System.IO.Path.Combine(baseFolder, ResourceStringTable.LookupString(12175));
         }

         if (hivePath.Trim().StartsWith(ResourceStringTable.LookupString(7179)))
         {
            return ResourceStringTable.LookupString(11366);
         }

         return ResourceStringTable.LookupString(11401);
      }

      if (key == ResourceStringTable.LookupString(8035))
      {
         return ResourceStringTable.LookupString(11608);
      }

      return "";
   }

   internal static string EnsureDirectories(string[] parts)
   {
      string path = "";
      foreach (string part in parts)
      {
         path = System.IO.Path.Combine(path, part);
         if (!System.IO.Path.IsPathRooted(path))
         {
            return string.Empty;
         }

         if (!System.IO.Directory.Exists(path))
         {
            System.IO.Directory.CreateDirectory(path);
         }
      }

      return path;
   }
}
