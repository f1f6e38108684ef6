// Opens a temporary copy of the shipped empty database and puts a MainViewModel with its template
// variables in place of the lazily created instance, whose creation needs WPF (see shared notes).
using System;
using System.IO;
using System.Reflection;
using TextExp.Datas;
using TextExp.Services.Repositories;
using Xunit;

namespace TextExp.Tests
{
    public class AppFixture
    {
        public AppFixture()
        {
            string folder = Path.Combine(Path.GetTempPath(), "TextExp.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // AppPaths keeps its files under the application-data folder, here a fresh one.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            string database = Path.Combine(folder, "library.db");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "empty.db"), database);
            DatabaseManager.GetInstance().Open(database);

            var model = new MainViewModel();
            typeof(MainViewModel).GetMethod("InitializeTemplateVariables", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, null);
            typeof(MainViewModel).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, model);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
