// Stand-in for the Script# compiler: binds the sources against Lib/ with Roslyn, prints every error,
// and writes OUT.js (sources outside Tests folders) and OUT.test.js (those in them) after the
// JavaScript model in DESIGN.md. C# that src/ does not use stops it with a message.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Operations;

static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

var sources = args.Skip(1).SelectMany(d => Directory.GetFiles(d, "*.cs", SearchOption.AllDirectories)).Order(StringComparer.Ordinal).ToList();
var trees = Directory.GetFiles(Path.Combine(Here(), "Lib"), "*.cs").Concat(sources)
    .Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), path: f)).ToList();
var compilation = CSharpCompilation.Create("OUT", trees, null, new(OutputKind.DynamicallyLinkedLibrary));
var errors = compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error).ToList();
errors.ForEach(e => Console.Error.WriteLine(e));
if (errors.Count > 0) return 1;
try
{
    foreach (var test in new[] { false, true })
        File.WriteAllText(args[0] + (test ? ".test.js" : ".js"),
            new Writer(compilation).Write(trees.Where(t => sources.Contains(t.FilePath) && t.FilePath.Contains("/Tests/") == test)));
    return 0;
}
catch (NotSupportedException e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}

/// <summary>Writes the script of a set of syntax trees: the classes, bases first, then their statics.</summary>
internal sealed class Writer(CSharpCompilation compilation)
{
    private readonly List<string> _out = new();
    private readonly HashSet<ISymbol> _written = new(SymbolEqualityComparer.Default);
    private SemanticModel _model;

    public string Write(IEnumerable<SyntaxTree> trees)
    {
        var classes = trees.SelectMany(t => t.GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>()).ToList();
        var byType = classes.ToDictionary(c => (ISymbol)Model(c).GetDeclaredSymbol(c), SymbolEqualityComparer.Default);
        classes.ForEach(c => WriteClass(c, byType));
        foreach (var c in classes)
        {
            var full = Full(Model(c).GetDeclaredSymbol(c));
            _out.AddRange(Fields(c, true).Select(f => $"{full}.{f}"));
            _out.AddRange(c.Members.OfType<ConstructorDeclarationSyntax>().Where(IsStatic).Select(s => Block(s.Body)));
        }
        return string.Join("\n", _out) + "\n";
    }

    private SemanticModel Model(SyntaxNode n) => _model = compilation.GetSemanticModel(n.SyntaxTree);

    private void WriteClass(ClassDeclarationSyntax c, Dictionary<ISymbol, ClassDeclarationSyntax> byType)
    {
        var type = Model(c).GetDeclaredSymbol(c);
        if (!_written.Add(type)) return;
        if (byType.TryGetValue(type.BaseType, out var baseClass)) WriteClass(baseClass, byType);
        Model(c);
        var hasBase = type.BaseType.SpecialType != SpecialType.System_Object;
        // Each class comes out as a JavaScript class declaration with extends and super,
        // registered through ss.reg; Script# instead builds types from constructor functions and
        // prototypes.
        _out.Add($"ss.reg('{Full(type)}', class {type.Name}{(hasBase ? " extends " + Full(type.BaseType) : "")} {{");
        var ctor = c.Members.OfType<ConstructorDeclarationSyntax>().FirstOrDefault(m => !IsStatic(m));
        // A constructor that chains to base(...) or this(...) stops the run here, while Script#
        // translates such chained constructor calls.
        if (ctor?.Initializer != null) throw Unsupported(ctor.Initializer);
        var fields = Fields(c, false).ToList();
        if (ctor != null || fields.Count > 0)
            _out.Add($"constructor({Params(ctor?.ParameterList.Parameters)}) {{\n{(hasBase ? "super();\n" : "")}"
                + string.Concat(fields.Select(f => $"this.{f}\n")) + (ctor == null ? "" : string.Concat(ctor.Body.Statements.Select(Stmt))) + "}");
        foreach (var m in c.Members)
        {
            if (m is BaseMethodDeclarationSyntax { Body: null } or PropertyDeclarationSyntax { AccessorList: null }) throw Unsupported(m);
            var stat = IsStatic(m) ? "static " : "";
            if (m is MethodDeclarationSyntax method)
                _out.Add($"{stat}{Name(_model.GetDeclaredSymbol(m))}({Params(method.ParameterList.Parameters)}) {Block(method.Body)}");
            else if (m is PropertyDeclarationSyntax p && !IsAuto(p))
                _out.AddRange(p.AccessorList.Accessors.Select(a => $"{stat}{a.Keyword.Text} {Name(_model.GetDeclaredSymbol(m))}"
                    + (a.Keyword.IsKind(SyntaxKind.GetKeyword) ? "() " : "(value) ") + Block(a.Body)));
            else if (m is not (PropertyDeclarationSyntax or FieldDeclarationSyntax or ConstructorDeclarationSyntax))
                throw Unsupported(m);
        }
        _out.Add("});");
    }

    private static bool IsStatic(MemberDeclarationSyntax m) => m.Modifiers.Any(SyntaxKind.StaticKeyword);

    private static bool IsAuto(PropertyDeclarationSyntax p) => p.AccessorList.Accessors.All(a => a.Body == null);

    /// <summary>The assignments of the plain fields, auto-properties included; constants are written where they are used.</summary>
    private IEnumerable<string> Fields(ClassDeclarationSyntax c, bool statics)
    {
        foreach (var m in c.Members.Where(m => IsStatic(m) == statics))
        {
            if (m is FieldDeclarationSyntax f && !f.Modifiers.Any(SyntaxKind.ConstKeyword))
                foreach (var v in f.Declaration.Variables)
                    yield return $"{Name(_model.GetDeclaredSymbol(v))} = {Init(v.Initializer?.Value, f.Declaration.Type)};";
            if (m is PropertyDeclarationSyntax p && IsAuto(p))
                yield return $"{Name(_model.GetDeclaredSymbol(p))} = {Init(p.Initializer?.Value, p.Type)};";
        }
    }

    private string Init(ExpressionSyntax value, TypeSyntax typeSyntax)
    {
        var type = _model.GetTypeInfo(typeSyntax).Type;
        return value != null ? Expr(value) : type.SpecialType == SpecialType.System_Boolean ? "false" : type.IsValueType ? "0" : "null";
    }

    private static string Params(SeparatedSyntaxList<ParameterSyntax>? ps) => string.Join(", ", ps?.Select(p => p.Identifier.Text) ?? []);

    private string Block(BlockSyntax block) => "{\n" + string.Concat(block.Statements.Select(Stmt)) + "}";

    /// <summary>
    /// Only blocks, locals, expression statements, if, foreach, return, throw and a try with one
    /// catch and no finally are written; any other statement, such as for, while, do or switch,
    /// stops the run, though Script# translates loops, switch and try with finally.
    /// </summary>
    private string Stmt(StatementSyntax s) => s switch
    {
        BlockSyntax b => Block(b) + "\n",
        LocalDeclarationStatementSyntax l => "let " + string.Join(", ", l.Declaration.Variables.Select(v =>
            v.Identifier.Text + (v.Initializer == null ? "" : " = " + Expr(v.Initializer.Value)))) + ";\n",
        ExpressionStatementSyntax e => Expr(e.Expression) + ";\n",
        IfStatementSyntax i => $"if ({Expr(i.Condition)}) {Stmt(i.Statement)}" + (i.Else == null ? "" : "else " + Stmt(i.Else.Statement)),
        ForEachStatementSyntax f => $"for (const {f.Identifier.Text} of "
            + (IsDictionary(_model.GetTypeInfo(f.Expression).Type) ? $"ss.pairs({Expr(f.Expression)})" : Expr(f.Expression)) + $") {Stmt(f.Statement)}",
        ReturnStatementSyntax r => "return" + (r.Expression == null ? "" : " " + Expr(r.Expression)) + ";\n",
        ThrowStatementSyntax t => $"throw {Expr(t.Expression)};\n",
        TryStatementSyntax t when t.Catches.Count == 1 && t.Finally == null =>
            $"try {Block(t.Block)} catch ({(t.Catches[0].Declaration?.Identifier.Text is { Length: > 0 } name ? name : "e")}) {Block(t.Catches[0].Block)}\n",
        _ => throw Unsupported(s),
    };

    private static bool IsDictionary(ITypeSymbol t) => t?.Name == "Dictionary" && t.ContainingNamespace.ToString().StartsWith("System");

    private string Expr(ExpressionSyntax e)
    {
        var constant = _model.GetConstantValue(e);
        if (constant.HasValue) return Literal(constant.Value);
        var symbol = _model.GetSymbolInfo(e).Symbol;
        if (symbol is INamedTypeSymbol type) return Full(type);
        switch (e)
        {
            case IdentifierNameSyntax:
                return symbol is ILocalSymbol or IParameterSymbol ? symbol.Name : Member(symbol.IsStatic ? Full(symbol.ContainingType) : "this", symbol, e);
            case MemberAccessExpressionSyntax m:
                if (symbol.IsStatic) return Member(Full(symbol.ContainingType), symbol, e);
                if (symbol is IPropertySymbol && IsDictionary(symbol.ContainingType)) return $"ss.{Name(symbol)}({Expr(m.Expression)})";
                return Member(m.Expression is BaseExpressionSyntax ? "super" : Expr(m.Expression), symbol, e);
            case InvocationExpressionSyntax i when symbol.ContainingType.Name == "Script":
                var args = i.ArgumentList.Arguments.Select(a => Expr(a.Expression)).ToArray();
                return symbol.Name == "Value" ? $"({args[0]} || {args[1]})"
                    : Regex.Replace((string)_model.GetConstantValue(i.ArgumentList.Arguments[0].Expression).Value, @"\{(\d+)\}", x => args[int.Parse(x.Groups[1].Value) + 1]);
            case InvocationExpressionSyntax i:
                return $"{Expr(i.Expression)}({Args(i, i.ArgumentList)})";
            case ObjectCreationExpressionSyntax o:
                var created = _model.GetTypeInfo(o).Type;
                return created.TypeKind == TypeKind.Delegate ? Expr(o.ArgumentList.Arguments[0].Expression) : $"new {Full(created)}({Args(o, o.ArgumentList)})";
            case ImplicitArrayCreationExpressionSyntax or ArrayCreationExpressionSyntax { Initializer: not null }:
                return "[" + string.Join(", ", e.DescendantNodes().OfType<InitializerExpressionSyntax>().First().Expressions.Select(Expr)) + "]";
            case ElementAccessExpressionSyntax x:
                return $"{Expr(x.Expression)}[{Expr(x.ArgumentList.Arguments[0].Expression)}]";
            case AssignmentExpressionSyntax a:
                return $"{Expr(a.Left)} {a.OperatorToken.Text} {Expr(a.Right)}";
            case BinaryExpressionSyntax b when b.IsKind(SyntaxKind.IsExpression):
                return $"{Expr(b.Left)} instanceof {Expr(b.Right)}";
            case BinaryExpressionSyntax b when !b.IsKind(SyntaxKind.AsExpression) && !b.IsKind(SyntaxKind.CoalesceExpression):
                var op = b.OperatorToken.Text;
                if (op is "==" or "!=" && !IsNull(b.Left) && !IsNull(b.Right)) op += "=";
                return $"{Expr(b.Left)} {op} {Expr(b.Right)}";
            case PrefixUnaryExpressionSyntax u:
                return u.OperatorToken.Text + Expr(u.Operand);
            case PostfixUnaryExpressionSyntax u:
                return Expr(u.Operand) + u.OperatorToken.Text;
            case ConditionalExpressionSyntax c:
                return $"{Expr(c.Condition)} ? {Expr(c.WhenTrue)} : {Expr(c.WhenFalse)}";
            case ParenthesizedExpressionSyntax p:
                return $"({Expr(p.Expression)})";
            case CastExpressionSyntax c:
                return Expr(c.Expression);
            case TypeOfExpressionSyntax t:
                return Expr(t.Type);
            case ThisExpressionSyntax:
                return "this";
            case LambdaExpressionSyntax l:
                return $"({(l is SimpleLambdaExpressionSyntax s ? s.Parameter.Identifier.Text : Params(((ParenthesizedLambdaExpressionSyntax)l).ParameterList.Parameters))}) => "
                    + (l.Block != null ? Block(l.Block) : Expr(l.ExpressionBody));
            default:
                throw Unsupported(e);
        }
    }

    /// <summary>A member reached from a target; an instance method group that is not called is bound to it.</summary>
    private static string Member(string target, ISymbol symbol, ExpressionSyntax e)
    {
        var called = (e.Parent is MemberAccessExpressionSyntax m && m.Name == e ? m : e).Parent is InvocationExpressionSyntax;
        return $"{target}.{Name(symbol)}" + (symbol is IMethodSymbol && !symbol.IsStatic && !called ? $".bind({target})" : "");
    }

    private bool IsNull(ExpressionSyntax e) => _model.GetConstantValue(e) is { HasValue: true, Value: null };

    /// <summary>The arguments of a call; those of an expanded params list go as one array.</summary>
    private string Args(ExpressionSyntax call, ArgumentListSyntax list)
    {
        var args = list?.Arguments.Select(a => Expr(a.Expression)).ToList() ?? [];
        var arguments = _model.GetOperation(call).ChildOperations.OfType<IArgumentOperation>().ToList();
        if (arguments.Any(a => a.ArgumentKind == ArgumentKind.ParamArray))
            args = [.. args.Take(arguments.Count - 1), "[" + string.Join(", ", args.Skip(arguments.Count - 1)) + "]"];
        return string.Join(", ", args);
    }

    private static string Literal(object value) => value switch
    {
        null => "null",
        bool b => b ? "true" : "false",
        string or char => JsonSerializer.Serialize(value.ToString()),
        _ => ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture),
    };

    /// <summary>A member's script name: the first letter lowered, or the whole name when it is all capitals.</summary>
    private static string Name(ISymbol s) => s.Name.Any(char.IsLower) ? char.ToLowerInvariant(s.Name[0]) + s.Name[1..] : s.Name.ToLowerInvariant();

    private static string Full(ITypeSymbol t) => t.ContainingNamespace.IsGlobalNamespace ? t.Name : $"{t.ContainingNamespace}.{t.Name}";

    private static NotSupportedException Unsupported(SyntaxNode n) => new($"{n.GetLocation().GetLineSpan()}: {n.Kind()} is not translated: {n}");
}
