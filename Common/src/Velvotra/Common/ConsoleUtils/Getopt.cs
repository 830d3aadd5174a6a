/*
 * Parses command-line arguments in the getopt style. The constructor first turns the short-option
 * spec string and the long-option names into descriptors, then walks args once. It fills Options
 * in the order they are met and puts everything that is not an option into Arguments. All parsing
 * happens in the constructor, so a bad spec throws ArgumentException and a bad argument throws
 * CmdLineException before any result is visible. Contains then queries the parsed options.
 */
using System;
using System.Collections.Generic;

namespace Velvotra.Common.ConsoleUtils
{
	public class Getopt
	{
		public class Option
		{
			public string Value { get; set; }
			public string Argument { get; set; } = null;

			public Option() { }
		}

		private struct OptionDesc
		{
			public char name;
			/// <summary>
			/// Counts the colons after the letter in the spec: "a" gives 0, "a:" gives 1 and "a::"
			/// gives 2.
			/// </summary>
			public int argreq; //0 - no arg; 1 - required arg; 2 - optional arg

			public OptionDesc(char name)
			{
				this.name = name;
				argreq = 0;
			}
		}

		private struct LongOptionDesc
		{
			public string name;
			public int argreq; //0 - no arg; 1 - required arg; 2 - optional arg

			public LongOptionDesc(string name)
			{
				this.name = name;
				argreq = 0;
			}
		}

		private List<string> _arguments = new List<string>();
		public IList<string> Arguments { get { return _arguments; } }
		private List<Option> _options = new List<Option>();
		public IList<Option> Options { get { return _options; } }

		public Getopt(string[] args, string optstring, params string[] longopts)
		{
			var shortOptions = new List<OptionDesc>();
			var longOptions = new List<LongOptionDesc>();

			for (int i = 0; i < optstring.Length; i++)
			{
				if (isAlphaNumeric(optstring[i]))
				{
					if (shortOptions.Exists(x => x.name == optstring[i]))
					{
						throw new ArgumentException(String.Format("Duplicate char '{0}' in position {1}", optstring[i], i), "optstring");
					}
					OptionDesc od = new OptionDesc(optstring[i]);
					// Each colon found also moves i past it, so the loop resumes at the next
					// letter; for "f:v" the result is f with argreq 1, then v with 0.
					if (i + 1 < optstring.Length && optstring[i + 1] == ':')
					{
						od.argreq++;
						i++;
						if (i + 1 < optstring.Length && optstring[i + 1] == ':')
						{
							od.argreq++;
							i++;
						}
					}

					shortOptions.Add(od);
				}
				else
				{
					throw new ArgumentException(String.Format("Unexpected symbol '{0}' in position {1}", optstring[i], i), "optstring");
				}
			}

			// A trailing "==" marks an optional argument and "=" a required one, and the marker is
			// stripped from the name; "out=" registers out with argreq 1.
			foreach (string s in longopts)
			{
				if (s.EndsWith("=="))
				{
					longOptions.Add(new LongOptionDesc(s.Substring(0, s.Length - 2)) { argreq = 2 });
				}
				else if (s.EndsWith("="))
				{
					longOptions.Add(new LongOptionDesc(s.Substring(0, s.Length - 1)) { argreq = 1 });
				}
				else
				{
					longOptions.Add(new LongOptionDesc(s));
				}
			}

			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i].Trim();
				// Trimmed text shorter than two characters or without a leading dash, such as "-"
				// or "file", is positional and is stored untrimmed.
				if (arg.Length < 2 || arg[0] != '-')
				{
					_arguments.Add(args[i]);
				}
				else if (arg[1] != '-')
				{
					for (int j = 1; j < arg.Length; j++)
					{
						if (!shortOptions.Exists(x => x.name == arg[j])) throw new CmdLineException("Unknown option '{0}'", arg[j]);

						OptionDesc od = shortOptions.Find(x => x.name == arg[j]);
						Option o = new Option() { Value = new string(od.name, 1) };
						if (od.argreq > 0)
						{
							// The rest of the cluster is the argument: with x requiring one,
							// "-xfoo" gives x = "foo", and setting j to the length ends the
							// cluster.
							if (j < arg.Length - 1)
							{
								o.Argument = arg.Substring(j + 1, arg.Length - j - 1);
								j = arg.Length;
							}
							else if (i + 1 < args.Length && (args[i + 1].Length == 0 || args[i + 1][0] != '-'))
							{
								// Otherwise the next arg is taken when it is empty or does not
								// start with a dash; an optional option left without one keeps a
								// null Argument.
								o.Argument = args[++i];
								j = arg.Length;
							}
							else if (od.argreq == 1)
							{
								throw new CmdLineException("Required argument for '{0}' not specified", od.name);
							}

						}

						_options.Add(o);
					}
				}
				else
				{
					// For the long form, "--out=file" gives sp 5, name "out" and argument "file";
					// a bare "--" gives an empty name, which is unknown unless it was declared.
					int sp = arg.IndexOf('=');
					string name = (sp < 0) ? arg.Substring(2, arg.Length - 2) : arg.Substring(2, sp - 2);
					if (!longOptions.Exists(x => x.name == name)) throw new CmdLineException("Unknown option '{0}'", name);

					LongOptionDesc lod = longOptions.Find(x => x.name == name);
					Option o = new Option() { Value = lod.name };
					if (lod.argreq > 0)
					{
						if (sp > 0)
						{
							o.Argument = arg.Substring(sp + 1, arg.Length - sp - 1);
						}
						else if (i + 1 < args.Length && (args[i + 1].Length == 0 || args[i + 1][0] != '-'))
						{
							o.Argument = args[++i];
						}
						else if (lod.argreq == 1)
						{
							throw new CmdLineException("Required argument for '{0}' not specified", lod.name);
						}
					}
					else
					{
						if (sp > 0)
						{
							throw new CmdLineException("Option '{0}' doesn't have argument, but one specified", lod.name);
						}
					}
					_options.Add(o);
				}
			}
		}

		private bool isAlphaNumeric(char p)
		{
			return ((p >= 'a' && p <= 'z') || (p >= 'A' && p <= 'Z') || (p >= '0' && p <= '9')) ? true : false;
		}

		/// <summary>
		/// Matches the stored Value, which is a one-character string for short options or the bare
		/// name for long ones.
		/// </summary>
		public bool Contains(string p)
		{
			return _options.Exists(x => x.Value == p);
		}
	}
}
