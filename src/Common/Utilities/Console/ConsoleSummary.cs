using System;
using System.Linq;

namespace Common.Utilities.Console
{
    [Serializable]
    public class CommandSummary
    {
        public const char COMMAND_START = '/';
        public const char PARAMETR_SEPARATOR = ' ';

        public string name;
        public string description;
        public int acccessLevel;
        public ParametrSummary[] paramsData;

        /// <summary>
        /// Builds the command with its parameter names: name "give" with parameters "gold" and
        /// "amount" gives "/give gold amount". Aggregate without a seed throws when paramsData is
        /// empty.
        /// </summary>
        public string Command
        {
            get
            {
                return COMMAND_START + name.ToString() + PARAMETR_SEPARATOR
                    + paramsData.Select(x => x.Parametr).Aggregate((x, y) => x + PARAMETR_SEPARATOR + y);
            }
        }
    }

    [Serializable]
    public class ParametrSummary
    {
        public string name;
        public string description;

        public string Parametr { get { return name; } }
    }
}
