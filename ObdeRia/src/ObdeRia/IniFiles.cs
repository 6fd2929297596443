/*
 * Reads and writes single key values in one INI file through the Windows profile-string functions
 * in kernel32. The file path is fixed when the object is built and is used by every call.
 */
using System.Text;  
using System.Runtime.InteropServices;  
  
namespace ObdeRia
{ 
public class IniFiles  
{  
    /// <summary>
    /// Public and mutable, so assigning it sends later reads and writes to another file.
    /// </summary>
    public string path;  
    [DllImport("kernel32")]  
    private static extern long WritePrivateProfileString(string section,string key,string val,string filePath);  
    [DllImport("kernel32")]  
    private static extern int GetPrivateProfileString(string section,string key,string def,System.Text.StringBuilder retVal,int size,string filePath);  
    
    
    public IniFiles(string INIPath)  
    {  
        path=INIPath;  
    }  
 
    public void IniWritevalue(string Section,string Key,string value)  
    {  
        WritePrivateProfileString(Section, Key, value, path);  
    }  
    public string IniReadvalue(string Section, string Key)
    {
        System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
        // A missing section or key yields the empty default. The 255-character buffer holds at
        // most 254 characters of value, so longer values come back cut short.
        GetPrivateProfileString(Section, Key, "", temp, 255, path);
        return temp.ToString();
    }
}
            
  
    
}
