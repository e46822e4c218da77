// Host example: does the desktop host's part and no more. The host creates the suite's COM-visible
// classes by their ProgId and calls their methods; here the command line says which:
//   Host <ProgId> <Method> [arguments...] [-- <Method> [arguments...]]...
// Every call goes to the same instance; the return value and the out parameters are printed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

static class Program
{
    /// <summary>
    /// Returns 2 for too few arguments and 1 when no class has the ProgId. A method that is not
    /// found, or that throws inside, is only reported, and the run still ends with 0.
    /// </summary>
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Host <ProgId> <Method> [arguments...] [-- <Method> [arguments...]]...");
            return 2;
        }
        Type type = FindClass(args[0]);
        if (type == null)
        {
            Console.Error.WriteLine("No class has the ProgId " + args[0]);
            return 1;
        }
        object instance = Activator.CreateInstance(type);
        string[] rest = args.Skip(1).ToArray();
        // Each pass takes the words up to the next "--" as one call, then drops them and the
        // separator. For "Host P A 1 -- B", rest goes from [A, 1, --, B] to [B] and then to empty,
        // calling A("1") and then B().
        while (rest.Length > 0)
        {
            string[] call = rest.TakeWhile(a => a != "--").ToArray();
            rest = rest.Skip(call.Length + 1).ToArray();
            Call(instance, call[0], call.Skip(1).ToArray());
        }
        return 0;
    }

    // The class whose ProgId fits, the one named like the ProgId's last part first.
    static Type FindClass(string progId)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        // Loads every .dll and .exe in the program's folder and keeps the concrete classes whose
        // ProgId attribute equals the one asked for.
        var types = Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe"))
            .SelectMany(LoadTypes)
            .Where(t => t.IsClass && !t.IsAbstract && t.GetCustomAttribute<ProgIdAttribute>()?.Value == progId)
            .ToList();
        // When several classes match, one named like the ProgId's last dotted part wins, so
        // "Suite.Reader" prefers class Reader. Otherwise the first one found is used.
        return types.FirstOrDefault(t => progId.EndsWith("." + t.Name)) ?? types.FirstOrDefault();
    }

    static Type[] LoadTypes(string file)
    {
        // A file that is not a loadable assembly gives no types. When only some of an assembly's
        // types fail to load, those that did load are kept.
        try { return Assembly.LoadFrom(file).GetTypes(); }
        catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        catch (Exception) { return new Type[0]; }
    }

    static void Call(object instance, string name, string[] values)
    {
        // Matches on the name and on the count of non-out parameters, so out parameters take no
        // command-line word. The first overload that fits is used.
        MethodInfo method = instance.GetType().GetMethods()
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => !p.IsOut) == values.Length);
        if (method == null)
        {
            Console.Error.WriteLine(name + ": no such method taking " + values.Length + " argument(s)");
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] arguments = new object[parameters.Length];
        int next = 0;
        // Words fill the non-out parameters in order. A ref parameter gets its element type, and
        // out slots stay null for Invoke to fill.
        for (int i = 0; i < parameters.Length; i++)
            if (!parameters[i].IsOut)
                arguments[i] = ToType(values[next++], parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType);
        object result;
        try { result = method.Invoke(instance, arguments); }
        catch (TargetInvocationException e)
        {
            // Only exceptions thrown inside the called method land here, reported by the inner
            // exception's type and message.
            Console.WriteLine(name + " failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            return;
        }
        Console.WriteLine(name + " = " + Show(result));
        // Invoke writes ref and out results back into the arguments array, so they can be printed
        // from it.
        for (int i = 0; i < parameters.Length; i++)
            if (parameters[i].ParameterType.IsByRef)
                Console.WriteLine("  " + parameters[i].Name + " = " + Show(arguments[i]));
    }

    static object ToType(string value, Type type)
    {
        // Enums parse by name or number, and IntPtr is built from a 64-bit integer. Everything
        // else converts with the invariant culture, so decimals take a dot.
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type == typeof(object)) return value;
        if (type == typeof(IntPtr)) return new IntPtr(long.Parse(value));
        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static string Show(object value)
    {
        // Arrays print their items in brackets, each shown the same way.
        if (value is Array array) return "[" + string.Join(", ", array.Cast<object>().Select(Show)) + "]";
        if (value == null) return "(null)";
        Type type = value.GetType();
        // Structs outside the System namespace print their public fields, for example {X = 1, Y =
        // 2}. Primitives, enums and System structs such as DateTime use ToString.
        if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Namespace != "System")
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + " = " + Show(f.GetValue(value)))) + "}";
        return value.ToString();
    }
}
