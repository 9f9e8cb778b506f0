using System;
using System.Collections.Generic;
using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.WohnsitzRechner;
using Xunit;

namespace Else.Tests
{
    /// <summary>
    /// Sets up the services the way the bootstrapper registers them, for the tests that share
    /// the program's static state (IoC, SessionData).
    /// </summary>
    public class ProgramFixture
    {
        public readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        public ProgramFixture()
        {
            var masterData = new Else.MasterData.MasterData();
            Services[typeof(IModelMasterData)] = masterData;
            Services[typeof(IMasterData)] = masterData;
            Services[typeof(IElseParameterProvider)] = new StandardElseParameterProvider();
            IoC.Init((type, key) => Services.TryGetValue(type, out object service) ? service : null);
        }

        public static string DataFile(string name) => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
