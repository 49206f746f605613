/*
 * Builds one metadata engine per process on first access to Engine. It loads the embedded platform
 * XML first, then every *.xml file in the Metadata folder under the app base directory in ordinal
 * name order, and last links persistent entities to their parents. Lazy's default mode lets one
 * thread build while others wait, and caches an exception if the build throws.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace VALRELIO.Runtime.Metadata.Engine
{
    /// <summary>
    /// 元数据引擎工厂：每个进程一个引擎，首次使用时读取平台元数据和应用的 Metadata/*.xml
    /// </summary>
    public static class MetadataEngineFactory
    {
        internal const string PlatformResourceName = "VALRELIO.Runtime.Metadata.Platform.xml";
        internal const string MetadataFolderName = "Metadata";

        private static readonly Lazy<IMetadataEngine> _engine = new Lazy<IMetadataEngine>(CreateEngine);

        public static IMetadataEngine Engine
        {
            get { return _engine.Value; }
        }

        private static IMetadataEngine CreateEngine()
        {
            XmlMetadataEngine engine = new XmlMetadataEngine();
            // The platform resource must be embedded in this assembly; without it the load fails
            // and Engine throws.
            using (Stream stream = typeof(MetadataEngineFactory).Assembly.GetManifestResourceStream(PlatformResourceName))
            {
                engine.Load(XDocument.Load(stream));
            }

            string folder = Path.Combine(AppContext.BaseDirectory, MetadataFolderName);
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.xml");
                // The ordinal sort fixes the load order, so "B.xml" loads before "a.xml". Later
                // files replace same-named definitions from earlier files and from the platform
                // file.
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    engine.Load(XDocument.Load(file));
                }
            }

            // Linking runs after all files so that a parent may be defined in any file.
            engine.LinkParents();
            return engine;
        }
    }
}
