/*
 * Describes a pluggable module: a category enum, a DllConfig record of display metadata and
 * layout, the module's Form, and a helper that creates an object from a type name. GetInstance
 * first tries Type.GetType, then searches every assembly loaded in the current AppDomain,
 * returning the first match it can instantiate.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace pririNix
{
    public class nortevikCommon
    {
        public enum ModuleCategory
        {
            Execute,
            Util,
            Contents,
            Event
        }
        public struct DllConfig
        {
            public string Title;
            public string Version;
            public string TabTitle;
            public string Desc;
            public string Developer;
            public ModuleCategory Category;
            public int TabIndex;
            public bool DockFill;
            public int Width;
            public int Height;
            public string RequiredFiles;
            
            /// <summary>
            /// Only these five fields are set; Developer, Category, layout and RequiredFiles keep
            /// their existing values.
            /// </summary>
            public void SetData(string title, string version, string tabTitle, string desc, int tabIndex)
            {
                this.Title = title;
                this.Version = version;
                this.TabTitle = tabTitle;
                this.Desc = desc;
                this.TabIndex = tabIndex;
            }
        }

        public DllConfig Info;

        public Form ModuleForm;

        public static object GetInstance(string strFullyQualifiedName)
        {
            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and mscorlib, which is why the loop below exists.
            Type t = System.Type.GetType(strFullyQualifiedName);
            if (t != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor and throws if
                // there is none.
                return Activator.CreateInstance(t);
            }
            else
            {
                // Assemblies are checked in AppDomain order, and the first one defining the name
                // wins.
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = asm.GetType(strFullyQualifiedName);
                    if (t != null)
                    {
                        return Activator.CreateInstance(t);
                    }
                }
                // Null is returned when no loaded assembly defines the type.
                return null;
            }
        }
    }
}
