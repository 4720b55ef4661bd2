// Stand-in for the Opencoding debug console (Opencoding.CommandHandlerSystem, Opencoding.Console,
// Opencoding.Shared.Utils), not the real plug-in: the registry of [CommandHandler] methods and the
// running of a line typed into the console. Nothing is drawn; the host reads the lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Description { get; set; }
    }

    /// <summary>Names the static method of a type that lists the values a parameter can take.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class AutocompleteAttribute : Attribute
    {
        public Type Type { get; private set; }
        public string MethodName { get; private set; }

        public AutocompleteAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }
    }

    public static class CommandHandlers
    {
        class Handler
        {
            public MethodInfo Method;
            public object Target;
        }

        static readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the static [CommandHandler] methods of a type.</summary>
        public static void RegisterCommandHandlers(Type type)
        {
            Register(type, null, BindingFlags.Static);
        }

        /// <summary>Registers the instance [CommandHandler] methods of an object.</summary>
        public static void RegisterCommandHandlers(object obj)
        {
            Register(obj.GetType(), obj, BindingFlags.Instance);
        }

        public static void UnregisterCommandHandlers(object obj)
        {
            foreach (var name in handlers.Where(h => h.Value.Target == obj).Select(h => h.Key).ToList())
                handlers.Remove(name);
        }

        static void Register(Type type, object target, BindingFlags kind)
        {
            foreach (var method in type.GetMethods(kind | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.GetCustomAttribute<CommandHandlerAttribute>() != null)
                    handlers[method.Name] = new Handler { Method = method, Target = target };
        }

        /// <summary>
        /// Runs a line as typed into the console: the command's name, then its arguments (double quotes
        /// group words). Returns the console's message: an error for an unknown command or a bad
        /// argument, the command's return value, or null. An exception thrown by the command itself is
        /// passed on with its own stack.
        /// </summary>
        public static string Execute(string line)
        {
            var words = Split(line);
            if (words.Count == 0)
                return null;
            Handler handler;
            if (!handlers.TryGetValue(words[0], out handler))
                return "Unknown command: " + words[0];
            var parameters = handler.Method.GetParameters();
            if (words.Count - 1 > parameters.Length)
                return Usage(handler.Method, "Too many arguments");
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i + 1 >= words.Count)
                {
                    if (!parameters[i].HasDefaultValue)
                        return Usage(handler.Method, "Missing argument " + parameters[i].Name);
                    args[i] = parameters[i].DefaultValue;
                    continue;
                }
                try
                {
                    args[i] = Convert(words[i + 1], parameters[i].ParameterType);
                }
                catch (Exception)
                {
                    return Usage(handler.Method, "Bad value for " + parameters[i].Name + ": " + words[i + 1]);
                }
            }
            object result;
            try
            {
                result = handler.Method.Invoke(handler.Target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            return result == null ? null : result.ToString();
        }

        static string Usage(MethodInfo method, string problem)
        {
            return problem + ". Usage: " + method.Name + " " +
                string.Join(" ", method.GetParameters().Select(p => p.HasDefaultValue ? "[" + p.Name + "]" : p.Name));
        }

        static object Convert(string word, Type type)
        {
            if (type == typeof(string))
                return word;
            if (type.IsEnum)
                return Enum.Parse(type, word, true);
            if (type == typeof(bool))
                return word == "1" || bool.Parse(word);
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line.Trim())
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                        words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
                words.Add(word.ToString());
            return words;
        }
    }
}

namespace Opencoding.Console
{
    using Opencoding.Shared.Utils;

    public static class DebugConsole
    {
        /// <summary>Called before the console's log email goes out; false stops it.</summary>
        public static event Func<Email, bool> CompleteLogEmailPreprocessor;

        /// <summary>Lines of game information the console shows beside its log.</summary>
        public static event Func<List<KeyValuePair<string, string>>> GameInfoProvider;

    }
}

namespace Opencoding.Shared.Utils
{
    public class Email
    {
        public class Attachment
        {
            public string FilePath { get; private set; }
            public string MimeType { get; private set; }

            public Attachment(string filePath, string mimeType)
            {
                FilePath = filePath;
                MimeType = mimeType;
            }
        }

        public List<Attachment> Attachments { get; private set; }

        public Email()
        {
            Attachments = new List<Attachment>();
        }
    }
}
