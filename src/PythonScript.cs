/*
 * Runs a Python script, held as text on a Unity object, through the IronPython engine. Execute
 * first splices in the decrypted lines of files named by #unity_import lines. It then loads the
 * assembly behind each plain import line and compiles the joined text with print output sent to a
 * memory stream. It runs the result in a new scope and logs any runtime error, then any captured
 * output. GeneratePythonScriptFile writes the script to disk in plain or encrypted form.
 */
using UnityEngine;
using System.IO;
using System.Text;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Linq;
using IronPython;
using IronPython.Hosting;

public class PythonScript : MonoBehaviour
{
    private const string STANDALONE_RELATIVE_PATH = "Src/Py/";
    [SerializeField]
    private string description;
    [SerializeField]
    private string lines;

    public void SetLines(string content)
    {
        lines = content;
    }

    public string GetLines() 
        => lines;

    public void SetDescription(string description) 
        => this.description = description;
    

    public string GetDescription() 
        => description;

    /// <summary>
    /// Counts newline characters plus one, so "a\nb" gives 2, an empty script gives 1 and a
    /// trailing newline adds a line.
    /// </summary>
    public int GetLinesCount() 
        => lines.ToCharArray().Count(c => c == '\n') + 1;
    
    public string GetName() 
        => name;

    public void Execute() 
    {
        // Import expansion runs before the engine is prepared, so import lines brought in from
        // other files also get their assemblies loaded.
        string[] linesToCompile = GetLinesToCompile();
        ScriptEngine engine = PrepareEngine(linesToCompile);

        MemoryStream stream = new MemoryStream();
        CompiledCode compiledCode = Compile(ref engine, ref stream, linesToCompile);

        try
        {
            // Compile hands back null when the source has errors, so nothing runs in that case.
            compiledCode?.Execute(engine.CreateScope());
        }
        catch (Exception exc)
        {
            Debug.LogError(engine
            .GetService<ExceptionOperations>().FormatException(exc));
        }

        ShowOutput(stream);
    }

    private string[] GetLinesToCompile() 
    {
        // Blank lines are dropped here, while lines spliced in from imported files keep their
        // blanks.
        List<string> result = lines.Split(new [] { "\n" },
         System.StringSplitOptions.RemoveEmptyEntries).ToList();

        // The loop also reaches the lines it inserts, so imports inside imported files are
        // expanded too. Each file is expanded once, so files that import each other end.
        HashSet<string> importedPaths = new HashSet<string>();
        for (int i = 0; i < result.Count; i++)
        {
            if (IsUnityImportInstruction(result[i]) && importedPaths.Add(GetUnityImportFilePath(result[i])))
            {
                // The directive line stays where it is; it starts with '#', so Python reads it as
                // a comment.
                result.InsertRange(i + 1, 
                    ImportLinesFromPythonScript(GetUnityImportFilePath(result[i])));
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Needs the 13-character prefix plus one more character, which GetUnityImportFilePath skips as
    /// the separator, so "#unity_import lib/util.py" yields "lib/util.py".
    /// </summary>
    public static bool IsUnityImportInstruction(string line) 
        => line.Length >= 14 && line.Substring(0, 13) == "#unity_import";

    public static string GetUnityImportFilePath(string line) 
        => line.Substring(14, line.Length - 14);

    private string[] ImportLinesFromPythonScript(string path) 
    {
        string content = File.ReadAllText(GetStandaloneRelativeScriptPath(path));
        // The _enc.py file goes through DataEncryption.DecryptString, the counterpart of the
        // EncryptString call in GeneratePythonScriptFile.
        return DataEncryption.DecryptString(content).Split(new [] { "\n" }, 
            System.StringSplitOptions.None);
    }

    private string GetStandaloneRelativeScriptPath(string path) 
    {
        // Only the last path segment is kept and ".py" becomes "_enc.py", so "lib/util.py"
        // resolves to dataPath + "/Src/Py/util_enc.py".
        string file = path.Split(new [] { "/" }, System.StringSplitOptions.RemoveEmptyEntries)
            .Last().Replace(".py", "_enc.py");

        return Application.dataPath + "/" + STANDALONE_RELATIVE_PATH + file;
    }

    private ScriptEngine PrepareEngine(string[] linesToCompile) 
    {
        ScriptEngine engine = Python.CreateEngine();
        LoadAssemblies(engine, linesToCompile);
        
        return engine;
    }

    private void LoadAssemblies(ScriptEngine engine, string[] linesToCompile) 
    {
        foreach (string line in linesToCompile)
        {
            if (IsCustomType(line))
                engine.Runtime.LoadAssembly(GetAssembly(GetTypeName(line)));
        }
    }

    private bool IsCustomType(string type) 
        => type.Length >= 6 && type.Substring(0, 6) == "import" 
            && !IsForbiddenName(GetTypeName(type));

    private bool IsForbiddenName(string typeName) 
    {
        string[] forbiddenNames = new [] { "System", "clr", "sys" };
        return forbiddenNames.Any(ftn => ftn == typeName);
    }

    private string GetTypeName(string line) 
    {
        // Drops the "import " prefix and any semicolons, so "import UnityEngine;" gives
        // "UnityEngine".
        return line.Substring(7, line.Length - 7)
        .Replace(";", "");
    }

    private Assembly GetAssembly(string typeName) 
    {
        // UnityEngine is a namespace, not a type, so Type.GetType cannot resolve it; the assembly
        // is taken from GameObject instead.
        if (typeName == "UnityEngine")
            return this.GetUnityEngineAssembly();

        // Without an assembly-qualified name, Type.GetType only searches the calling assembly and
        // the core library, and it returns null when nothing matches.
        Type type = Type.GetType(typeName);
        if (type == null)
            throw new NullReferenceException($"Type {typeName} does not exist in this project.");

        return type.Assembly;
    } 

    private Assembly GetUnityEngineAssembly() 
        => typeof(GameObject).Assembly;

    private CompiledCode Compile(ref ScriptEngine engine, ref MemoryStream stream, 
        string[] linesToCompile) 
    {
        ScriptSource source = engine
        .CreateScriptSourceFromString(GetLinesAsString(linesToCompile), 
        SourceCodeKind.File);

        ErrorCatcher errorCatcher = new ErrorCatcher();
        // Script print output goes into the stream that Execute later passes to ShowOutput.
        engine.Runtime.IO.SetOutput(stream, new StreamWriter(stream));        
        CompiledCode compiledCode = source.Compile(errorCatcher);
        // A syntax error leaves no code to run; the message the catcher recorded is logged instead.
        if (errorCatcher.HasMessage())
            Debug.LogError(errorCatcher.message);
        return compiledCode;
    }

    private string GetLinesAsString(string[] lines) 
        => lines.Aggregate((current, line) => $"{current}\n{line}");

    private void ShowOutput(MemoryStream stream) 
    {
        string logString = Encoding.UTF8.GetString(stream.ToArray());
        // Scripts that print nothing leave no empty log entry.
        if (logString != string.Empty) 
            UnityEngine.Debug.Log(logString);
    }

    public void GeneratePythonScriptFile(string path, bool encrypted = false) 
    {
        // Plain output is written as name.py, while encrypted output is written as name_enc.py,
        // the name GetStandaloneRelativeScriptPath looks for.
        if (!encrypted)
        {
            System.IO.File.WriteAllText(
                Path.Combine(path, $"{base.name}.py")
                    .Replace('/', Path.DirectorySeparatorChar),
                    lines);
        }
        else 
        {
            System.IO.File.WriteAllText(
                Path.Combine(path, $"{base.name}_enc.py")
                    .Replace('/', Path.DirectorySeparatorChar),
                    DataEncryption.EncryptString(lines));
        }
    }
    
    public static bool IsUnitySourceInstruction(string line) 
        => line.Length >= 14 && line.Substring(0, 13) == "#unity_source";

    public static string GetUnitySourceFilePath(string line) 
        => line.Substring(14, line.Length - 14);
}
