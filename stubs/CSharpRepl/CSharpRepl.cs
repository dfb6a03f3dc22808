// Stand-in for the dashboard's C# console library: each line is run by Roslyn's C# scripting on
// top of the lines before it; the result or the error goes to the engine's log.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using UnityEngine;

/// <summary>A library the scripts may use.</summary>
public class AllowedReference
{
    public string Path { get; }
    public bool IsAllowed { get; }

    public AllowedReference(string path, bool isAllowed)
    {
        Path = path;
        IsAllowed = isAllowed;
    }
}

public class CSharpRepl
{
    ScriptOptions m_Options;
    ScriptState<object> m_State;

    public List<AllowedReference> AllowedReferences { get; } = new List<AllowedReference>();

    public void Init()
    {
        m_Options = ScriptOptions.Default
            .AddReferences(AllowedReferences.Where(r => r.IsAllowed).Select(r => r.Path))
            .AddImports("System", "System.Linq", "System.Collections.Generic");
        m_State = null;
    }

    /// <summary>Runs the code; logs its value, or the compile or run error.</summary>
    public void Interpret(string code)
    {
        try
        {
            m_State = m_State == null
                ? CSharpScript.RunAsync(code, m_Options).GetAwaiter().GetResult()
                : m_State.ContinueWithAsync(code, m_Options).GetAwaiter().GetResult();
            if (m_State.ReturnValue != null)
                Debug.Log(m_State.ReturnValue);
        }
        catch (CompilationErrorException exception)
        {
            Debug.LogError(string.Join(Environment.NewLine, exception.Diagnostics));
        }
        catch (Exception exception)
        {
            Debug.LogError(exception.Message);
        }
    }
}
