// Replacement for the maker's option parser, which cannot be had: parses long options only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG.Base.OS
{
    public class LongOption
    {
        public enum ArgType { None, Required, Optional }
        public String Name { get; }
        public ArgType Type { get; }

        public LongOption(String name, ArgType type, String description)
        {
            Name = name;
            Type = type;
        }
    }

    public class Getopt
    {
        private readonly Dictionary<String, String> values = new Dictionary<String, String>();
        public String[] TrailingOptions { get; }

        /// <summary>
        /// Takes "--name", "--name=value" or "--name value"; every other argument is trailing.
        /// </summary>
        public Getopt(String[] args, LongOption[] options)
        {
            List<String> trailing = new List<String>();
            for (int i = 0; i < args.Length; ++i)
            {
                if (!args[i].StartsWith("--"))
                {
                    trailing.Add(args[i]);
                    continue;
                }
                String[] parts = args[i].Substring(2).Split('=', 2);
                LongOption option = options.FirstOrDefault(o => o.Name == parts[0])
                    ?? throw new ArgumentException("unknown option --" + parts[0]);
                String value = null;
                if (option.Type != LongOption.ArgType.None)
                {
                    value = parts.Length > 1 ? parts[1] : null;
                    bool next = i + 1 < args.Length && (option.Type == LongOption.ArgType.Required || !args[i + 1].StartsWith("--"));
                    if (value == null && next)
                        value = args[++i];
                    if (value == null && option.Type == LongOption.ArgType.Required)
                        throw new ArgumentException("option --" + option.Name + " needs a value");
                }
                values[option.Name] = value;
            }
            TrailingOptions = trailing.ToArray();
        }

        public bool HasOption(String name) => values.ContainsKey(name);

        public String this[String name] => values.TryGetValue(name, out String value) ? value : null;
    }
}
