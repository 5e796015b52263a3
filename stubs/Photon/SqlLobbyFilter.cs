// Stand-in for the Photon server's matchmaking in an SQL lobby, a part of the in-process cloud (PhotonCloud): evaluates
// the SQL-like filter of OpJoinRandomRoom (comparisons =, <>, <, >, <=, >=, [NOT] LIKE with % and _, IS [NOT] NULL, joined by AND, OR, NOT and parentheses)
// against the properties a room lists in the lobby. A comparison with a missing property is false.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ExitGames.Client.Photon.LoadBalancing
{
	internal class SqlLobbyFilter
	{
		private readonly List<string> tokens = new List<string>();
		private readonly Hashtable properties;
		private int position;

		private SqlLobbyFilter(string filter, Hashtable properties)
		{
			this.properties = properties;
			// The tokenizer splits a quote written doubled inside a string literal, as SQL escapes
			// it in 'it''s', into two tokens.
			foreach (Match match in Regex.Matches(filter, "\"[^\"]*\"|'[^']*'|<>|!=|<=|>=|[()=<>]|[^\\s()=<>!\"']+"))
			{
				tokens.Add(match.Value);
			}
		}

		public static bool Matches(string filter, Hashtable properties)
		{
			SqlLobbyFilter parser = new SqlLobbyFilter(filter, properties);
			bool result = parser.Or();
			if (parser.position != parser.tokens.Count)
			{
				throw new FormatException("Cannot read the lobby filter after '" + parser.Peek() + "': " + filter);
			}
			return result;
		}

		private string Peek()
		{
			return position < tokens.Count ? tokens[position] : string.Empty;
		}

		private bool Accept(string word)
		{
			if (string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase))
			{
				position++;
				return true;
			}
			return false;
		}

		private string Next()
		{
			if (position >= tokens.Count)
			{
				throw new FormatException("The lobby filter ends too early.");
			}
			return tokens[position++];
		}

		private bool Or()
		{
			bool result = And();
			while (Accept("OR"))
			{
				result = And() | result;
			}
			return result;
		}

		private bool And()
		{
			bool result = Not();
			while (Accept("AND"))
			{
				result = Not() & result;
			}
			return result;
		}

		private bool Not()
		{
			if (Accept("NOT"))
			{
				// Negation has only two values here. With C0 missing, NOT C0 = 1 is true. In SQL
				// the comparison with NULL is unknown, NOT keeps it unknown, and the room would
				// not match.
				return !Not();
			}
			if (Accept("("))
			{
				bool result = Or();
				if (!Accept(")"))
				{
					throw new FormatException("Missing ')' in the lobby filter.");
				}
				return result;
			}
			return Comparison();
		}

		private bool Comparison()
		{
			object value = properties[Next()];
			if (Accept("IS"))
			{
				bool not = Accept("NOT");
				// The word after IS or IS NOT is skipped without a check and always read as NULL.
				Next(); // NULL
				return (value == null) != not;
			}
			bool negate = Accept("NOT");
			string op = Next();
			string literal = Next();
			if (value == null)
			{
				return false;
			}
			if (op.Equals("LIKE", StringComparison.OrdinalIgnoreCase))
			{
				string pattern = "^" + Regex.Escape(Unquote(literal)).Replace("%", ".*").Replace("_", ".") + "$";
				return Regex.IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline) != negate;
			}
			int order = Compare(value, literal);
			switch (op)
			{
				case "=": return order == 0;
				case "<>":
				case "!=": return order != 0;
				case "<": return order < 0;
				case ">": return order > 0;
				case "<=": return order <= 0;
				case ">=": return order >= 0;
			}
			throw new FormatException("Unknown comparison '" + op + "' in the lobby filter.");
		}

		private static int Compare(object value, string literal)
		{
			double number;
			bool quoted = literal.StartsWith("\"") || literal.StartsWith("'");
			if (!quoted && double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				double own;
				if (value is bool)
				{
					own = (bool)value ? 1 : 0;
				}
				else if (!double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out own))
				{
					return string.CompareOrdinal(Convert.ToString(value, CultureInfo.InvariantCulture), literal);
				}
				return own.CompareTo(number);
			}
			return string.CompareOrdinal(Convert.ToString(value, CultureInfo.InvariantCulture), Unquote(literal));
		}

		private static string Unquote(string literal)
		{
			if (literal.Length >= 2 && (literal[0] == '"' || literal[0] == '\''))
			{
				return literal.Substring(1, literal.Length - 2);
			}
			return literal;
		}
	}
}
