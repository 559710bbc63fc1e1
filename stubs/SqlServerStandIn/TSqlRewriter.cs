// Stand-in for Microsoft SQL Server: runs T-SQL on PostgreSQL via Npgsql.
// Rewrites the T-SQL the Deposit code uses into PostgreSQL (string literals and comments are left untouched).
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    public static class TSqlRewriter
    {
        private const int Space = 0, Comment = 1, Literal = 2, Word = 3, Number = 4, Punct = 5, Bracket = 6;

        private sealed class Token
        {
            public readonly int Kind;
            public readonly string Text;

            public Token(int kind, string text)
            {
                Kind = kind;
                Text = text;
            }
        }

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            string text = Join(SimpleRewrites(Tokenize(sql)));
            text = RewriteCalls(text);
            text = Join(RewriteStatements(Tokenize(text)));
            List<Token> tokens = Tokenize(text);
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Kind == Word && tokens[i].Text.StartsWith("#"))
                {
                    // Removing the '#' makes a temporary table #t and a permanent table t the same
                    // name, whereas SQL Server keeps them apart, so a batch that uses both reaches
                    // a single table here.
                    tokens[i] = new Token(Word, tokens[i].Text.TrimStart('#'));
                }
            }
            return Join(tokens);
        }

        // Splits a (rewritten) batch at ';' into its non-empty statements.
        internal static List<string> SplitStatements(string sql)
        {
            List<string> result = new List<string>();
            foreach (List<Token> statement in Split(Tokenize(sql), false))
            {
                if (FirstSignificant(statement) >= 0)
                {
                    result.Add(Join(statement).Trim());
                }
            }
            return result;
        }

        // Maps lower-case identifiers to the casing the SQL text uses (aliases after AS win).
        internal static Dictionary<string, string> IdentifierCasing(string sql)
        {
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<Token> tokens = Tokenize(sql ?? "");
            for (int pass = 0; pass < 2; pass++)
            {
                string previous = "";
                foreach (Token t in tokens)
                {
                    if (t.Kind == Space || t.Kind == Comment)
                    {
                        continue;
                    }
                    string name = t.Kind == Bracket ? t.Text.Trim('[', ']') : t.Text;
                    if ((t.Kind == Word || t.Kind == Bracket) && !name.StartsWith("@") && !name.StartsWith("\"")
                        && (pass == 1 || previous == "AS") && !map.ContainsKey(name.TrimStart('#')))
                    {
                        map.Add(name.TrimStart('#'), name.TrimStart('#'));
                    }
                    previous = t.Text.ToUpperInvariant();
                }
            }
            return map;
        }

        // [name] -> name, WITH (NOLOCK) removed, "> =" / "< =" -> ">=" / "<=".
        private static List<Token> SimpleRewrites(List<Token> tokens)
        {
            List<Token> output = new List<Token>();
            for (int i = 0; i < tokens.Count; i++)
            {
                Token t = tokens[i];
                if (t.Kind == Bracket)
                {
                    string name = t.Text.Substring(1, t.Text.Length - 2);
                    bool plain = name.Length > 0 && !char.IsDigit(name[0]);
                    foreach (char c in name)
                    {
                        plain = plain && (char.IsLetterOrDigit(c) || c == '_');
                    }
                    output.Add(new Token(Word, plain ? name : "\"" + name + "\""));
                    continue;
                }
                if (IsWord(t, "WITH"))
                {
                    int a = Next(tokens, i), b = Next(tokens, a), c = Next(tokens, b);
                    if (IsText(tokens, a, "(") && b >= 0 && IsWord(tokens[b], "NOLOCK") && IsText(tokens, c, ")"))
                    {
                        output.Add(new Token(Space, " "));
                        i = c;
                        continue;
                    }
                }
                if (t.Kind == Punct && (t.Text == ">" || t.Text == "<"))
                {
                    int a = i + 1;
                    while (a < tokens.Count && tokens[a].Kind == Space)
                    {
                        a++;
                    }
                    if (a > i + 1 && IsText(tokens, a, "="))
                    {
                        output.Add(new Token(Punct, t.Text + "="));
                        i = a;
                        continue;
                    }
                }
                output.Add(t);
            }
            return output;
        }

        // CONVERT(varchar(10), x, 120) -> to_char(x,'YYYY-MM-DD'); CONVERT(INT, x) -> CAST(x AS int);
        // DATEADD(day, n, x) -> (x + (n) * interval '1 day').
        private static string RewriteCalls(string sql)
        {
            List<Token> tokens = Tokenize(sql);
            StringBuilder output = new StringBuilder();
            for (int i = 0; i < tokens.Count; i++)
            {
                Token t = tokens[i];
                int open = Next(tokens, i);
                if ((IsWord(t, "CONVERT") || IsWord(t, "DATEADD")) && IsText(tokens, open, "("))
                {
                    int close = Close(tokens, open);
                    List<string> args = new List<string>();
                    int start = open + 1, depth = 0;
                    for (int j = open + 1; j <= close && close > 0; j++)
                    {
                        Token x = tokens[j];
                        depth += x.Kind != Punct ? 0 : x.Text == "(" ? 1 : x.Text == ")" ? -1 : 0;
                        if ((depth == 0 && x.Kind == Punct && x.Text == ",") || j == close)
                        {
                            args.Add(RewriteCalls(Join(tokens.GetRange(start, j - start))).Trim());
                            start = j + 1;
                        }
                    }
                    string call = IsWord(t, "CONVERT") ? Convert(args) : DateAdd(args);
                    if (call != null)
                    {
                        output.Append(call);
                        i = close;
                        continue;
                    }
                }
                output.Append(t.Text);
            }
            return output.ToString();
        }

        private static string Convert(List<string> args)
        {
            if (args.Count < 2)
            {
                return null;
            }
            string type = args[0].Replace(" ", "").ToLowerInvariant();
            string style = args.Count > 2 ? args[2] : "";
            // Only styles 20, 23 and 120 on character types become to_char; any other style falls
            // through to CAST and its formatting is ignored, whereas SQL Server formats by style,
            // for example 103 as dd/mm/yyyy.
            if (type.Contains("char") && (style == "120" || style == "20" || style == "23"))
            {
                // Only a declared length of exactly 10 cuts the result to the date; SQL Server
                // truncates to any declared length, so CONVERT(varchar(16), x, 120) gives minutes
                // there but seconds here.
                bool dateOnly = style == "23" || type.EndsWith("(10)");
                return "to_char(" + args[1] + ",'YYYY-MM-DD" + (dateOnly ? "" : " HH24:MI:SS") + "')";
            }
            if (type == "int" || type == "integer")
            {
                type = "int";
            }
            else if (type == "datetime" || type == "smalldatetime" || type == "datetime2")
            {
                type = "timestamp";
            }
            else if (type.StartsWith("nvarchar"))
            {
                type = type.Substring(1);
            }
            return "CAST(" + args[1] + " AS " + type + ")";
        }

        private static string DateAdd(List<string> args)
        {
            if (args.Count != 3)
            {
                return null;
            }
            string part = args[0].Trim('\'').ToLowerInvariant();
            string unit = part == "day" || part == "dd" || part == "d" ? "day"
                : part == "month" || part == "mm" || part == "m" ? "month"
                : part == "year" || part == "yy" || part == "yyyy" ? "year" : null;
            // Date parts other than day, month and year, such as hour or week, give null, so the
            // DATEADD call is left as written, while SQL Server accepts those parts.
            return unit == null ? null : "(" + args[2] + " + (" + args[1] + ") * interval '1 " + unit + "')";
        }

        // Per statement: TOP n -> LIMIT n, SELECT ... INTO #t -> CREATE TEMP TABLE t AS SELECT ...,
        // table qualifiers dropped from the ORDER BY after UNION; statements are separated with ';'.
        private static List<Token> RewriteStatements(List<Token> tokens)
        {
            List<Token> output = new List<Token>();
            foreach (List<Token> part in Split(tokens, true))
            {
                List<Token> statement = part;
                if (FirstSignificant(statement) < 0)
                {
                    continue;
                }
                while (Top(statement))
                {
                }
                statement = SelectInto(statement);
                statement = UnionOrderBy(statement);
                if (output.Count > 0)
                {
                    output.Add(new Token(Punct, ";"));
                }
                output.AddRange(statement);
            }
            return output;
        }

        private static bool Top(List<Token> statement)
        {
            for (int i = 0; i < statement.Count; i++)
            {
                if (!IsWord(statement[i], "SELECT"))
                {
                    continue;
                }
                int top = Next(statement, i);
                if (top >= 0 && (IsWord(statement[top], "DISTINCT") || IsWord(statement[top], "ALL")))
                {
                    top = Next(statement, top);
                }
                if (top < 0 || !IsWord(statement[top], "TOP"))
                {
                    continue;
                }
                int last = Next(statement, top);
                string count = last >= 0 ? statement[last].Text : "";
                if (count == "(")
                {
                    count = statement[Next(statement, last)].Text;
                    last = Next(statement, Next(statement, last));
                }
                statement.RemoveRange(top, last - top + 1);
                statement.Insert(top, new Token(Space, " "));
                int end = -1, depth = 0;
                for (int j = top; j < statement.Count && end < 0; j++)
                {
                    depth += statement[j].Kind != Punct ? 0 : statement[j].Text == "(" ? 1 : statement[j].Text == ")" ? -1 : 0;
                    end = depth < 0 ? j : -1;
                }
                if (end < 0)
                {
                    end = statement.Count;
                    while (end > 0 && (statement[end - 1].Kind == Space || statement[end - 1].Kind == Comment))
                    {
                        end--;
                    }
                }
                statement.Insert(end, new Token(Word, " LIMIT " + count));
                return true;
            }
            return false;
        }

        private static List<Token> SelectInto(List<Token> statement)
        {
            int first = FirstSignificant(statement);
            if (!IsWord(statement[first], "SELECT"))
            {
                return statement;
            }
            int depth = 0;
            for (int i = first; i < statement.Count; i++)
            {
                Token t = statement[i];
                depth += t.Kind != Punct ? 0 : t.Text == "(" ? 1 : t.Text == ")" ? -1 : 0;
                int name = Next(statement, i);
                if (depth == 0 && IsWord(t, "INTO") && name >= 0 && statement[name].Text.StartsWith("#"))
                {
                    string table = statement[name].Text.TrimStart('#');
                    statement.RemoveRange(i, name - i + 1);
                    statement.Insert(i, new Token(Space, " "));
                    // The table is dropped before it is created, so repeating SELECT ... INTO #t
                    // in one session replaces the table, where SQL Server raises an error because
                    // #t already exists.
                    statement.Insert(first, new Token(Word,
                        "DROP TABLE IF EXISTS pg_temp." + table + "; CREATE TEMP TABLE " + table + " AS "));
                    break;
                }
            }
            return statement;
        }

        private static List<Token> UnionOrderBy(List<Token> statement)
        {
            int depth = 0, orderBy = -1;
            bool union = false;
            for (int i = 0; i < statement.Count; i++)
            {
                Token t = statement[i];
                depth += t.Kind != Punct ? 0 : t.Text == "(" ? 1 : t.Text == ")" ? -1 : 0;
                union = union || (depth == 0 && IsWord(t, "UNION"));
                int by = Next(statement, i);
                if (depth == 0 && IsWord(t, "ORDER") && by >= 0 && IsWord(statement[by], "BY"))
                {
                    orderBy = by;
                }
            }
            if (!union || orderBy < 0)
            {
                return statement;
            }
            List<Token> output = statement.GetRange(0, orderBy + 1);
            for (int i = orderBy + 1; i < statement.Count; i++)
            {
                Token t = statement[i];
                if (t.Kind == Punct && t.Text == ".")
                {
                    while (output.Count > 0 && output[output.Count - 1].Kind == Space)
                    {
                        output.RemoveAt(output.Count - 1);
                    }
                    if (output.Count > 0 && output[output.Count - 1].Kind == Word)
                    {
                        output.RemoveAt(output.Count - 1);
                    }
                    while (i + 1 < statement.Count && statement[i + 1].Kind == Space)
                    {
                        i++;
                    }
                    continue;
                }
                output.Add(t);
            }
            return output;
        }

        // Splits at ';'; with implicit, also where a SELECT statement is followed by another statement
        // without ';' (T-SQL allows "SELECT ... INTO #t FROM ... SELECT ... FROM #t").
        private static List<List<Token>> Split(List<Token> tokens, bool implicitEnds)
        {
            List<List<Token>> result = new List<List<Token>>();
            List<Token> current = new List<Token>();
            string first = null, previous = null;
            int depth = 0;
            foreach (Token t in tokens)
            {
                string upper = t.Text.ToUpperInvariant();
                if (t.Kind == Punct && t.Text == ";" && depth == 0)
                {
                    result.Add(current);
                    current = new List<Token>();
                    first = previous = null;
                    continue;
                }
                // Missing ';' ends are found only after a statement that began with SELECT, while
                // SQL Server needs no ';' after any statement.
                if (implicitEnds && depth == 0 && t.Kind == Word && first == "SELECT"
                    && (upper == "INSERT" || upper == "UPDATE" || upper == "DELETE" || upper == "DROP" || upper == "CREATE"
                        || (upper == "SELECT" && previous != "UNION" && previous != "ALL" && previous != "EXCEPT" && previous != "INTERSECT")))
                {
                    result.Add(current);
                    current = new List<Token>();
                    first = null;
                }
                depth += t.Kind != Punct ? 0 : t.Text == "(" ? 1 : t.Text == ")" ? -1 : 0;
                if (t.Kind != Space && t.Kind != Comment)
                {
                    first = first ?? upper;
                    previous = upper;
                }
                current.Add(t);
            }
            result.Add(current);
            return result;
        }

        private static List<Token> Tokenize(string s)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                char d = i + 1 < s.Length ? s[i + 1] : '\0';
                int start = i, kind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    kind = Space;
                }
                else if (c == '\'' || c == '"')
                {
                    for (i++; i < s.Length; i++)
                    {
                        if (s[i] == c && (i + 1 >= s.Length || s[i + 1] != c))
                        {
                            break;
                        }
                        if (s[i] == c)
                        {
                            i++;
                        }
                    }
                    i = Math.Min(i + 1, s.Length);
                    kind = c == '\'' ? Literal : Word;
                }
                else if (c == '[')
                {
                    int end = s.IndexOf(']', i);
                    i = end < 0 ? s.Length : end + 1;
                    kind = Bracket;
                }
                else if (c == '-' && d == '-')
                {
                    int end = s.IndexOf('\n', i);
                    i = end < 0 ? s.Length : end;
                    kind = Comment;
                }
                else if (c == '/' && d == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? s.Length : end + 2;
                    kind = Comment;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    kind = Word;
                }
                else if (char.IsDigit(c))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    kind = Number;
                }
                else
                {
                    i++;
                    kind = Punct;
                }
                tokens.Add(new Token(kind, s.Substring(start, i - start)));
            }
            return tokens;
        }

        private static string Join(List<Token> tokens)
        {
            StringBuilder text = new StringBuilder();
            foreach (Token t in tokens)
            {
                text.Append(t.Text);
            }
            return text.ToString();
        }

        private static int Next(List<Token> tokens, int i)
        {
            if (i < 0)
            {
                return -1;
            }
            for (int j = i + 1; j < tokens.Count; j++)
            {
                if (tokens[j].Kind != Space && tokens[j].Kind != Comment)
                {
                    return j;
                }
            }
            return -1;
        }

        private static int FirstSignificant(List<Token> tokens)
        {
            return tokens.Count > 0 && tokens[0].Kind != Space && tokens[0].Kind != Comment ? 0 : Next(tokens, 0);
        }

        private static int Close(List<Token> tokens, int open)
        {
            int depth = 0;
            for (int j = open; j < tokens.Count; j++)
            {
                depth += tokens[j].Kind != Punct ? 0 : tokens[j].Text == "(" ? 1 : tokens[j].Text == ")" ? -1 : 0;
                if (depth == 0)
                {
                    return j;
                }
            }
            return -1;
        }

        private static bool IsWord(Token t, string word)
        {
            return t.Kind == Word && string.Equals(t.Text, word, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsText(List<Token> tokens, int i, string text)
        {
            return i >= 0 && i < tokens.Count && tokens[i].Text == text;
        }
    }
}
