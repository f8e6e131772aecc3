// Stand-in for SQL Server used to run this project's database jobs on Linux/Mono; it is not a SQL Server.
// This file: a small T-SQL tokenizer (quotes, [brackets], comments) and the split of a batch into statements,
// which T-SQL writes without semicolons: a statement ends where the next one's keyword starts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn;

public enum TokKind { Word, Bracket, Quoted, Str, Num, Param, Punct }

public class Tok
{
    public readonly TokKind Kind;
    public readonly string Text;
    public int Line, EndLine;

    public Tok(TokKind kind, string text) => (Kind, Text) = (kind, text);

    public static Tok Word(string text) => new(TokKind.Word, text);
    public bool Is(string word) => Kind == TokKind.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsPunct(string p) => Kind == TokKind.Punct && Text == p;
    public bool IsName => Kind is TokKind.Word or TokKind.Bracket or TokKind.Quoted;

    // An identifier without its [ ] or " " quotes.
    public string Name => Kind switch
    {
        TokKind.Bracket => Text.Substring(1, Text.Length - 2).Replace("]]", "]"),
        TokKind.Quoted => Text.Substring(1, Text.Length - 2).Replace("\"\"", "\""),
        _ => Text,
    };
}

public static class Lexer
{
    /// <summary>
    /// Only these type names are known here; SQL Server has more, such as varbinary, time,
    /// datetimeoffset and xml.
    /// </summary>
    public static readonly HashSet<string> TypeNames = new("int bigint smallint tinyint bit decimal numeric money float real datetime datetime2 date char varchar text nchar nvarchar ntext uniqueidentifier".Split(' '), StringComparer.OrdinalIgnoreCase);

    public static List<Tok> Lex(string s)
    {
        var list = new List<Tok>();
        int i = 0, line = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i], d = i + 1 < n ? s[i + 1] : '\0';
            if (char.IsWhiteSpace(c))
            {
                line += c == '\n' ? 1 : 0;
                i++;
                continue;
            }
            if (c == '-' && d == '-')
            {
                while (i < n && s[i] != '\n') i++;
                continue;
            }
            if (c == '/' && d == '*')
            {
                int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                if (end < 0) throw new SqlError(113, "Missing end comment mark '*/'.");
                line += s.Substring(i, end - i).Count(x => x == '\n');
                i = end + 2;
                continue;
            }
            int start = i;
            // Anything matched by none of the cases below becomes Punct. Only <=, >=, <>, != and
            // || are read as one two-character token, so SQL Server operators such as !<, !> and
            // += come out here as two tokens.
            TokKind kind = TokKind.Punct;
            if (c == '\'' || c is 'N' or 'n' && d == '\'') (i, kind) = (Close(s, c == '\'' ? i : i + 1, '\''), TokKind.Str);
            else if (c == '[') (i, kind) = (Close(s, i, ']'), TokKind.Bracket);
            else if (c == '"') (i, kind) = (Close(s, i, '"'), TokKind.Quoted);
            else if (char.IsLetter(c) || c is '_' or '#' or '@')
            {
                while (++i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '#' or '$' or '@')) { }
                kind = c == '@' ? TokKind.Param : TokKind.Word;
            }
            else if (char.IsDigit(c) || c == '.' && char.IsDigit(d))
            {
                while (++i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) { }
                kind = TokKind.Num;
            }
            else i += c + "" + d is "<=" or ">=" or "<>" or "!=" or "||" ? 2 : 1;
            string text = s.Substring(start, i - start);
            var tok = new Tok(kind, text) { Line = line };
            tok.EndLine = line += text.Count(x => x == '\n');
            list.Add(tok);
        }
        return list;
    }

    // Index after the closing quote; a doubled quote stands for itself.
    static int Close(string s, int open, char quote)
    {
        for (int i = open + 1; i < s.Length; i++)
        {
            if (s[i] != quote) continue;
            if (i + 1 < s.Length && s[i + 1] == quote) i++;
            else return i + 1;
        }
        throw new SqlError(105, "Unclosed quotation mark after the character string '" + s.Substring(open + 1) + "'.");
    }

    // GO is a separator of the client tools, not T-SQL: like SQL Server, refuse a batch that has a line GO.
    public static void RefuseGo(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
            if (t[i].Is("GO") && (i == 0 || t[i - 1].EndLine < t[i].Line) && (i + 1 == t.Count || t[i + 1].Line > t[i].Line || t[i + 1].Kind == TokKind.Num))
                throw Syntax(t[i]);
    }

    public static SqlError Syntax(Tok near) => new(102, "Incorrect syntax near '" + near.Text + "'.", 15);
}

// A statement: plain tokens, IF condition with THEN/ELSE, or a BEGIN..END block.
public class Stmt
{
    public List<Tok> Tokens, Condition;
    public Stmt Then, Else;
    public List<Stmt> Block;
}

public class Parser
{
    /// <summary>
    /// Only these keywords end the previous statement when no ';' comes first. SQL Server parses
    /// the full grammar, so here a statement such as WHILE, RETURN or GRANT that follows another
    /// without ';' is read as part of it.
    /// </summary>
    static readonly HashSet<string> Starts = new("USE SET CREATE ALTER INSERT SELECT UPDATE DELETE IF ELSE EXEC EXECUTE DROP BEGIN END COMMIT ROLLBACK PRINT DECLARE TRUNCATE".Split(' '), StringComparer.OrdinalIgnoreCase);

    readonly List<Tok> t;
    int pos;

    Parser(List<Tok> tokens) => t = tokens;

    public static List<Stmt> Parse(List<Tok> tokens)
    {
        var p = new Parser(tokens);
        var list = new List<Stmt>();
        while (p.SkipSemicolons()) list.Add(p.Statement());
        return list;
    }

    bool SkipSemicolons()
    {
        while (pos < t.Count && t[pos].IsPunct(";")) pos++;
        return pos < t.Count;
    }

    Stmt Statement()
    {
        Tok first = t[pos++];
        if (first.Is("IF"))
        {
            var s = new Stmt { Condition = Collect("IF") };
            if (s.Condition.Count == 0 || !SkipSemicolons()) throw Lexer.Syntax(first);
            s.Then = Statement();
            int back = pos;
            if (SkipSemicolons() && t[pos].Is("ELSE") && ++pos > 0 && SkipSemicolons()) s.Else = Statement();
            else pos = back;
            return s;
        }
        if (first.Is("BEGIN") && !(pos < t.Count && (t[pos].Is("TRAN") || t[pos].Is("TRANSACTION"))))
        {
            var s = new Stmt { Block = new List<Stmt>() };
            while (SkipSemicolons() && !t[pos].Is("END")) s.Block.Add(Statement());
            if (pos++ >= t.Count) throw Lexer.Syntax(first);
            return s;
        }
        if (first.Is("ELSE") || first.Is("END")) throw Lexer.Syntax(first);
        return new Stmt { Tokens = Collect(first.Text.ToUpperInvariant()).Prepend(first).ToList() };
    }

    // Tokens up to ';' or the keyword that starts the next statement, outside parentheses and CASE.
    List<Tok> Collect(string head)
    {
        var list = new List<Tok>();
        for (int depth = 0, cases = 0; pos < t.Count; pos++)
        {
            Tok k = t[pos];
            if (depth == 0 && (k.IsPunct(";") || cases == 0 && k.Kind == TokKind.Word && Starts.Contains(k.Text) && !Continues(head, list, k))) break;
            depth += k.IsPunct("(") ? 1 : k.IsPunct(")") ? -1 : 0;
            cases += k.Is("CASE") ? 1 : k.Is("END") && cases > 0 ? -1 : 0;
            list.Add(k);
        }
        return list;
    }

    // Whether a statement keyword belongs to the statement being read (UPDATE .. SET, INSERT .. SELECT, ...).
    bool Continues(string head, List<Tok> list, Tok k)
    {
        if (list.Count == 0) return head != "IF";
        Tok last = list[list.Count - 1], next = pos + 1 < t.Count ? t[pos + 1] : null;
        string prev = last.Kind == TokKind.Word ? last.Text.ToUpperInvariant() : "";
        bool ddl = head is "CREATE" or "ALTER";
        return k.Text.ToUpperInvariant() switch
        {
            "SELECT" => prev is "UNION" or "ALL" or "EXCEPT" or "INTERSECT" or "AS" || head == "INSERT" && !list.Any(x => x.Is("VALUES"))
                        || head == "WITH" && last.IsPunct(")"),
            "SET" => head == "UPDATE" || ddl && prev is "DELETE" or "UPDATE",
            "UPDATE" or "DELETE" => ddl && prev == "ON",
            "ALTER" or "DROP" => head == "ALTER" && next != null && (next.Is("COLUMN") || next.Is("CONSTRAINT")),
            "IF" => head is "DROP" or "CREATE" && next != null && (next.Is("EXISTS") || next.Is("NOT")),
            _ => false,
        };
    }
}
