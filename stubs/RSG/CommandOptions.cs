// Replacement for the maker's command options and branch configuration, built on Getopt.
using System;
using RSG.Base.OS;

namespace RSG.Base.Configuration
{
    public class Branch
    {
        public String Art { get; set; }
    }

    public class CommandOptions
    {
        private readonly Getopt getopt;
        public Branch Branch { get; }
        public String[] TrailingArguments => getopt.TrailingOptions;

        /// <summary>
        /// The branch's art folder comes from the BRANCH_ART environment variable.
        /// </summary>
        public CommandOptions(String[] args, LongOption[] options)
        {
            getopt = new Getopt(args, options);
            Branch = new Branch { Art = Environment.GetEnvironmentVariable("BRANCH_ART")
                ?? throw new InvalidOperationException("set BRANCH_ART to the branch's art folder") };
        }

        public bool ContainsOption(String name) => getopt.HasOption(name);
    }
}
