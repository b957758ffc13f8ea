// Stand-in for the Windows Phone SDK's XAML markup compiler: for each XAML file with x:Class it generates
// what the SDK's build generates, a partial class with an internal field for each x:Name and
// InitializeComponent(), which loads the XAML and then sets each field with FindName.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace WindowsPhone.Markup
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml"))
                .Combine(context.AnalyzerConfigOptionsProvider.Combine(context.CompilationProvider));
            context.RegisterSourceOutput(files, (output, item) =>
            {
                string projectDir;
                item.Right.Left.GlobalOptions.TryGetValue("build_property.projectdir", out projectDir);
                string path = item.Left.Path.Substring(projectDir.Length).Replace('\\', '/');
                XElement root = XElement.Parse(item.Left.GetText().ToString());
                string fullName = (string)root.Attribute(X + "Class");
                if (fullName == null)
                {
                    return;
                }
                int dot = fullName.LastIndexOf('.');
                var code = new StringBuilder();
                code.Append("namespace " + fullName.Substring(0, dot) + "\n{\n    public partial class " + fullName.Substring(dot + 1) + "\n    {\n");
                var named = root.Descendants().Where(element => element.Attribute(X + "Name") != null).ToList();
                foreach (XElement element in named)
                {
                    code.Append("        internal " + TypeOf(element) + " " + element.Attribute(X + "Name").Value + ";\n\n");
                }
                code.Append("        private bool _contentLoaded;\n\n        public void InitializeComponent()\n        {\n"
                    + "            if (_contentLoaded)\n            {\n                return;\n            }\n            _contentLoaded = true;\n"
                    + "            System.Windows.Application.LoadComponent(this, new System.Uri(\"/" + item.Right.Right.AssemblyName + ";component/" + path + "\", System.UriKind.Relative));\n");
                foreach (XElement element in named)
                {
                    string name = element.Attribute(X + "Name").Value;
                    code.Append("            this." + name + " = ((" + TypeOf(element) + ")(this.FindName(\"" + name + "\")));\n");
                }
                code.Append("        }\n    }\n}\n");
                output.AddSource(Path.GetFileName(path) + ".g.cs", code.ToString());
            });
        }

        // the default xmlns is System.Windows.Controls; clr-namespace:NS names NS
        static string TypeOf(XElement element)
        {
            string space = element.Name.NamespaceName;
            // Every element in the default xmlns is given System.Windows.Controls here, unlike the
            // SDK markup compiler, which resolves that xmlns across several namespaces, so a
            // Rectangle becomes System.Windows.Shapes.Rectangle.
            return "global::" + (space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls") + "." + element.Name.LocalName;
        }
    }
}
