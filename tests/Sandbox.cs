using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body on a fresh copy of the engine and the game, as a restart of the app would: the game
/// keeps its state in statics, so each run loads the tests, the game and the stand-ins into a new load
/// context, with the player's data in a profile folder of its own.
/// </summary>
public static class Sandbox
{
    sealed class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name is "Tests" or "Assembly-CSharp" or "Stubs" or "Newtonsoft.Json"
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                : null;
        }
    }

    /// <summary>
    /// Runs body, a static method of this assembly, in a fresh context. profile is the player's data
    /// folder, a new one when null; it is returned so that a second run can start again on it.
    /// </summary>
    public static string Run(Action body, string profile = null)
    {
        profile ??= Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", profile);
        var culture = CultureInfo.CurrentCulture;
        var context = new Context();
        try
        {
            var tests = context.LoadFromAssemblyName(new AssemblyName("Tests"));
            context.LoadFromAssemblyName(new AssemblyName("Assembly-CSharp"));
            tests.GetType(body.Method.DeclaringType.FullName, true)
                 .GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                 .Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            context.Unload();
        }
        return profile;
    }
}
