// Stands in for the analysis server's TalveTro WCF service: the ultimate designer's columns and rows.
// Where the data source holds UltimateCols or UltimateRows items and uses them (UseUltimateCols or
// UseUltimateRows), the result's axis is built from
// them: a data item (ElementCol) is the sum under its element, a formula is evaluated over the other
// items' values ([key] of an item, [row;col] of a cell, numbers, + - * /, parentheses, comparisons,
// ABS, POWER, SUM, IF), any other item (layout, type) is a header without values.

using System.Globalization;
using System.Text.RegularExpressions;
using CalvoVia.AllPower;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        /// <summary>
        /// One place of an axis: its header, the elements it stands for, and the designer's item (null for a plain element).
        /// </summary>
        private sealed record AxisPlace(ColRowDefinition Header, Dictionary<string, string> At, StarUltimateColRow Item);

        /// <summary>
        /// The stored value of a cell of the axes' places: a formula's over the other places of its axis,
        /// else the sum under both places' elements and the slicers (a comparison's element in place of its
        /// dimension's); null for a layout item or a formula that names an item without a value.
        /// </summary>
        private Func<AxisPlace, AxisPlace, double?> PlaceValues(OpenDocument opened, List<AxisPlace> rows, List<AxisPlace> cols, (string Dimension, string Element)? compared = null)
        {
            var slicers = opened.Now.Slicers.Where(s => s.Elements.Count > 0).ToDictionary(s => s.Dimension, s => s.Elements[0], StringComparer.OrdinalIgnoreCase);
            if (compared != null)
            {
                slicers[compared.Value.Dimension] = compared.Value.Element;
            }
            var values = new Dictionary<(AxisPlace, AxisPlace), double?>();
            double? Value(AxisPlace row, AxisPlace col)
            {
                if (row == null || col == null)
                {
                    return null;
                }
                if (values.TryGetValue((row, col), out var known))
                {
                    return known;
                }
                values[(row, col)] = null;
                double? value = null;
                if (IsFormula(row.Item))
                {
                    value = Evaluate(row.Item.Formula, key => Value(Place(rows, key), col), (x, y) => Value(Place(rows, x), Place(cols, y)));
                }
                else if (IsFormula(col.Item))
                {
                    value = Evaluate(col.Item.Formula, key => Value(row, Place(cols, key)), (x, y) => Value(Place(rows, y), Place(cols, x)));
                }
                else if (row.At != null && col.At != null)
                {
                    var at = new Dictionary<string, string>(slicers, StringComparer.OrdinalIgnoreCase);
                    foreach (var pair in row.At.Concat(col.At))
                    {
                        at[pair.Key] = pair.Value;
                    }
                    value = CellValue(opened.Cube, at);
                }
                return values[(row, col)] = value;
            }
            return Value;
        }

        private static bool IsFormula(StarUltimateColRow item)
        {
            return item != null && item.ColRowType == ColRowDefinition.EColRowType.Formula && !string.IsNullOrWhiteSpace(item.Formula);
        }

        /// <summary>
        /// The place of the item with the key (its FixedKey, else its Key); null if none has it.
        /// </summary>
        private static AxisPlace Place(List<AxisPlace> places, string key)
        {
            return places.Find(p => p.Item != null && string.Equals(string.IsNullOrEmpty(p.Item.FixedKey) ? p.Item.Key : p.Item.FixedKey, key.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The places of the designer's items, null when there are none (or only the "st" item that clears them).
        /// The columns' "@ROWDIMENSION" item (MeasureSpecial) stands for the row captions' column, which is no
        /// column of the result: the program reads the result's column i as the item i + 1 (CellInfoDialog).
        /// </summary>
        private List<AxisPlace> UltimatePlaces(OpenDocument opened, StarUltimateColRows ultimate)
        {
            var items = ultimate?.Items?.Where(i => i.ColRowType != ColRowDefinition.EColRowType.st && i.ColRowType != ColRowDefinition.EColRowType.MeasureSpecial).ToList();
            if (items == null || items.Count == 0)
            {
                return null;
            }
            return items.Select(item =>
            {
                var header = new ColRowDefinition { ColRowType = item.ColRowType, Key = item.Key, Caption = item.Caption, MemIdTupel = new List<string>() };
                if (item.ColRowType != ColRowDefinition.EColRowType.ElementCol && item.ColRowType != ColRowDefinition.EColRowType.Data)
                {
                    return new AxisPlace(header, null, item);
                }
                var element = data.ElementById(item.ElementId ?? item.Element?.ID ?? "", out var dimension);
                dimension ??= opened.Cube.Dimensions.Select(d => data.Dimension(d)).FirstOrDefault(d => ElementName(d, item.Element?.Caption) != null);
                var name = element?.Name ?? ElementName(dimension, item.Element?.Caption);
                if (name == null)
                {
                    return new AxisPlace(header, null, item);
                }
                header = Header(dimension, name);
                header.Key = item.Key;
                header.Caption = string.IsNullOrEmpty(item.Caption) ? name : item.Caption;
                return new AxisPlace(header, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { [dimension.Name] = name }, item);
            }).ToList();
        }

        /// <summary>
        /// The value of a formula; null when it names an item without a value or cannot be read.
        /// </summary>
        private static double? Evaluate(string formula, Func<string, double?> item, Func<string, string, double?> cell)
        {
            var tokens = Regex.Matches(formula.TrimStart('='), @"\[[^\]]*\]|\d+(\.\d+)?|[A-Za-z]+|>=|<=|==|[-+*/()<>=;]").Select(m => m.Value).ToList();
            var at = 0;
            string Peek() => at < tokens.Count ? tokens[at] : "";
            double Number(double? value) => value ?? throw new InvalidOperationException();
            double Compare()
            {
                var left = Sum();
                var op = Peek();
                if (op != ">=" && op != "<=" && op != "==" && op != "=" && op != ">" && op != "<")
                {
                    return left;
                }
                at++;
                var right = Sum();
                var holds = op == ">=" ? left >= right : op == "<=" ? left <= right : op == ">" ? left > right : op == "<" ? left < right : left == right;
                return holds ? 1 : 0;
            }
            double Sum()
            {
                var value = Product();
                while (Peek() == "+" || Peek() == "-")
                {
                    value = tokens[at++] == "+" ? value + Product() : value - Product();
                }
                return value;
            }
            double Product()
            {
                var value = Factor();
                while (Peek() == "*" || Peek() == "/")
                {
                    value = tokens[at++] == "*" ? value * Factor() : value / Factor();
                }
                return value;
            }
            double Factor()
            {
                var token = tokens[at++];
                if (token == "-")
                {
                    return -Factor();
                }
                if (token == "(")
                {
                    var inner = Compare();
                    at++;
                    return inner;
                }
                if (token.StartsWith('['))
                {
                    var key = token.Trim('[', ']').Split(';');
                    return Number(key.Length == 2 ? cell(key[0], key[1]) : item(key[0]));
                }
                if (char.IsDigit(token[0]))
                {
                    return double.Parse(token, CultureInfo.InvariantCulture);
                }
                var args = new List<double>();
                at++;
                while (Peek() != ")")
                {
                    args.Add(Compare());
                    if (Peek() == ";")
                    {
                        at++;
                    }
                }
                at++;
                return token.ToUpperInvariant() switch
                {
                    "ABS" => Math.Abs(args[0]),
                    "POWER" => Math.Pow(args[0], args[1]),
                    "SUM" => args.Sum(),
                    "IF" => args[0] != 0 ? args[1] : args[2],
                    _ => throw new InvalidOperationException()
                };
            }
            try
            {
                var result = Compare();
                return at == tokens.Count ? result : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
