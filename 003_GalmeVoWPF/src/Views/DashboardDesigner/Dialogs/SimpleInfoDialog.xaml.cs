/*
 * Builds a read-only summary of one dashboard object's data binding as caption/value rows in a
 * grid. The constructor resets the grid's columns and then appends lines in a fixed order: name,
 * resource, cube and cube type, input permission, relational source, comment cube, slicers, rows
 * and columns. The helper methods return text or null, and a null or empty result skips that line,
 * so only the facts the object has are listed. Every row, including blank spacer rows, gets the
 * same fixed height, and each line's controls go into the row that was just added.
 */
using System.Windows;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia.PresInterfaces;
using CalvoVia.MetaInfos;
using System.Windows.Controls;
using CalvoVia.Controls.Graph;
using System;
using CalvoVia.Controls.Table;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

public partial class SimpleInfoDialog : UserControl
{
    /// <summary>
    /// Pixel height for every grid row, including the spacer rows added by AddCrLf.
    /// </summary>
    const int rowHeight = 20;

    public SimpleInfoDialog(StarObj starObj)
    {
        InitializeComponent();

        var info = ResourceExtensions.GetLocalized("Info4Object");
        tbTitle.Text = string.Format(info, CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType), starObj.PresObj.Name);

        // Must run before any AddLine, because it clears earlier rows and creates the three
        // columns that the lines are placed into.
        InitInfo();
        AddLine("Name", starObj.PresObj.Name);
        if (starObj.LanravanObj?.AllPowerData?.StarDataset?.ActualResourceCaption != null)
        {
            // A caption containing a pipe shows its second part, with leading spaces trimmed,
            // followed by the first part in parentheses, so 'A| B' becomes 'B (A)'; a caption
            // without a pipe is shown unchanged.
            var parts = starObj.LanravanObj.AllPowerData.StarDataset.ActualResourceCaption.Split('|');
            var resId = parts.Length > 1 ? parts[1].TrimStart(' ') + " (" + parts[0] + ")" : parts[0] ?? "";
            AddLine("Resource ID", resId);
            AddCrLf();
        }
        // A Cube line is written even when the dataset data is missing, and then reads 'Invalid
        // (??)'.
        var cubeName = starObj.LanravanObj?.AllPowerData?.StarDataset?.CubeName ?? "Invalid";
        var cubeId = starObj.LanravanObj?.AllPowerData?.StarDataset?.CubeID ?? "??";
        AddLine("Cube", $"{cubeName} ({cubeId})");
        // This line is always added, because GetCubeType falls back to Data or Text when the cube
        // cannot be resolved.
        AddLine("Cube Type", GetCubeType(starObj, out var cubeType));
        var inputAllowed = GetInputAllowed(starObj);
        if (!string.IsNullOrEmpty(inputAllowed))
        {
            AddLine("Input allowed", inputAllowed);
        }
        var relationalSource = GetRelationalSource(starObj);
        if (!string.IsNullOrEmpty(relationalSource))
        {
            AddLine("Relational source", relationalSource);
        }
        var commentCube = GetCommentCube(starObj);
        if (commentCube != null)
        {
            AddLine("Comment cube", $"{commentCube.Caption} ({commentCube.CubeId})");
        }
        AddCrLf();
        // A Slicer line is added whenever the slicer list exists; null slicers and empty captions
        // are skipped, so the value can end up empty.
        if (starObj.LanravanObj?.AllPowerData?.StarDataset?.Slicers != null)
        {
            var slicerCaptions = string.Empty;
            foreach (var slicer in starObj.LanravanObj.AllPowerData.StarDataset.Slicers)
            {
                if (!string.IsNullOrEmpty(slicer?.Caption))
                {
                    if (slicerCaptions.Length > 0)
                    {
                        slicerCaptions += " | ";
                    }
                    slicerCaptions += slicer.Caption;
                }
            }
            AddLine("Slicer", slicerCaptions);
        }
        // Comparing with false and true treats a missing data source or a null flag as neither
        // case, so no Rows line is written then; the column block below follows the same rules.
        if (starObj.LanravanObj?.DataSource?.UseUltimateRows == false &&
            starObj.LanravanObj.DataSource.RowSubsets?.Subsets?.Count > 0)
        {
            for (var i = 0; i < starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count; i++)
            {
                var subset = starObj.LanravanObj.DataSource.RowSubsets.Subsets[i];
                var captions = string.Empty;
                foreach (var subsetElement in subset.SubsetElements)
                {
                    if (subsetElement.Element != null)
                    {
                        if (captions.Length > 0)
                        {
                            captions += " | ";
                        }
                        captions += subsetElement.Element.Caption;
                    }
                }
                // The count in the label covers all subset elements, including those without an
                // Element that were left out of the captions. With two subsets whose first has 3
                // elements, the first label reads 'Rows (Level 1, 3)'; a single subset leaves out
                // the level.
                AddLine(starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count == 1
                    ? $"Rows ({subset.SubsetElements.Count})"
                    : $"Rows (Level {i + 1}, {subset.SubsetElements.Count})", captions);
            }
        }
        else if (starObj.LanravanObj?.DataSource?.UseUltimateRows == true &&
                 starObj.LanravanObj.DataSource.UltimateRows?.Items?.Count > 0)
        {
            var captions = string.Empty;
            foreach (var item in starObj.LanravanObj.DataSource.UltimateRows.Items)
            {
                if (!string.IsNullOrEmpty(item?.Caption))
                {
                    if (captions.Length > 0)
                    {
                        captions += " | ";
                    }
                    captions += item.Caption;
                }
            }
            // The count includes items whose empty captions were skipped in the joined text.
            AddLine($"Rows ({starObj.LanravanObj.DataSource.UltimateRows.Items.Count}, Ultimate)", captions);
        }
        // Repeats the row logic for columns, using the column flags and collections.
        if (starObj.LanravanObj?.DataSource?.UseUltimateCols == false &&
            starObj.LanravanObj.DataSource.ColSubsets?.Subsets?.Count > 0)
        {
            for (var i = 0; i < starObj.LanravanObj.DataSource.ColSubsets.Subsets.Count; i++)
            {
                var subset = starObj.LanravanObj.DataSource.ColSubsets.Subsets[i];
                var captions = string.Empty;
                foreach (var subsetElement in subset.SubsetElements)
                {
                    if (subsetElement.Element != null)
                    {
                        if (captions.Length > 0)
                        {
                            captions += " | ";
                        }
                        captions += subsetElement.Element.Caption;
                    }
                }
                AddLine(starObj.LanravanObj.DataSource.ColSubsets.Subsets.Count == 1
                    ? $"Columns ({subset.SubsetElements.Count})"
                    : $"Columns (Level {i + 1}, {subset.SubsetElements.Count})", captions);
            }
        }
        else if (starObj.LanravanObj?.DataSource?.UseUltimateCols == true &&
                 starObj.LanravanObj.DataSource.UltimateCols?.Items?.Count > 0)
        {
            var captions = string.Empty;
            foreach (var item in starObj.LanravanObj.DataSource.UltimateCols.Items)
            {
                if (!string.IsNullOrEmpty(item?.Caption))
                {
                    if (captions.Length > 0)
                    {
                        captions += " | ";
                    }
                    captions += item.Caption;
                }
            }
            AddLine($"Columns ({starObj.LanravanObj.DataSource.UltimateCols.Items.Count}, Ultimate)", captions);
        }
        FinishInfo();
    }

    /// <summary>
    /// Only non-relational datasets get an answer. A table definition takes precedence over a graph
    /// definition, and its flag is returned as 'True' or 'False'. Null, which omits the line, is
    /// returned for relational or missing datasets and when neither definition exists.
    /// </summary>
    private string GetInputAllowed(StarObj starObj)
    {
        if (starObj.LanravanObj?.AllPowerData?.StarDataset?.IsRelational == false)
        {
            if (starObj.LanravanObj.AllPowerData.TableDef != null)
            {
                if (!starObj.LanravanObj.AllPowerData.TableDef.AllowEditing)
                {
                    return "False";
                }
                return "True";
            }
            else if (starObj.LanravanObj.AllPowerData.GraphDef != null)
            {
                if (!starObj.LanravanObj.AllPowerData.GraphDef.AllowInput)
                {
                    return "False";
                }
                return "True";
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the comment cube ID from the table definition first and from the graph definition
    /// otherwise, then resolves it through the main page's cube metadata; an empty or missing ID
    /// yields null, and the line is skipped.
    /// </summary>
    private StarCube? GetCommentCube(StarObj starObj)
    {
        var commentCubeId = string.Empty;
        if (starObj.LanravanObj?.AllPowerData?.TableDef?.CommentCubeId != null)
        {
            commentCubeId = starObj.LanravanObj.AllPowerData.TableDef?.CommentCubeId;
        }
        else if (starObj.LanravanObj?.AllPowerData?.GraphDef?.CommentCubeId != null)
        {
            commentCubeId = starObj.LanravanObj.AllPowerData.GraphDef?.CommentCubeId;
        }
        if (!string.IsNullOrEmpty(commentCubeId))
        {
            return starObj.StarMainPage.MetaData.Cubes.GetCubeByID(commentCubeId);
        }
        return null;
    }

    /// <summary>
    /// Relational datasets return 'Relational' without any lookup and leave the out value at its
    /// default.
    /// </summary>
    private string GetCubeType(StarObj starObj, out EStarCubeType cubeTypeOut)
    {
        cubeTypeOut = default;
        if (starObj.LanravanObj?.AllPowerData?.StarDataset?.IsRelational == true)
        {
            return "Relational";
        }
        // Any exception from the lookup or from reading the cube's type is swallowed; a cube type
        // outside the four handled cases also falls through to the fallback below.
        try
        {
            var cube = starObj.StarMainPage.MetaData.Cubes.GetCubeByID(starObj.LanravanObj?.AllPowerData?.StarDataset?.CubeID);
            cubeTypeOut = cube.Type;
            switch (cubeTypeOut)
            {
                case EStarCubeType.Data:
                    return "Data";
                case EStarCubeType.Currency:
                    return "Currency";
                case EStarCubeType.Text:
                    return "Text";
                case EStarCubeType.ObjectRefCube:
                    return "ObjectRefCube";
            }
        }
        catch
        {
            //ignore = invalid cube
        }
        // Fallback: returns 'Text' only when the dataset's TextCube flag is true, and 'Data' when
        // it is false, null or the dataset is missing.
        if (starObj.LanravanObj?.AllPowerData?.StarDataset?.TextCube != true)
        {
            return "Data";
        }
        return "Text";
    }

    /// <summary>
    /// Returns null unless the dataset is relational and the table definition lists at least one
    /// source; the sources are joined with ' | ' using each spec's string form.
    /// </summary>
    private string GetRelationalSource(StarObj starObj)
    {
        if (starObj.LanravanObj?.AllPowerData?.StarDataset?.IsRelational == true &&
            starObj.LanravanObj.AllPowerData.TableDef?.RelDatasourceSpecs?.Length > 0)
        {
            var info = string.Empty;
            foreach (var relDatasourceSpec in starObj.LanravanObj.AllPowerData.TableDef.RelDatasourceSpecs)
            {
                if (info.Length > 0)
                {
                    info += " | ";
                }
                info += relDatasourceSpec;
            }
            return info;
        }
        return null;
    }

    private void AddLine(string captionIn, string valueIn)
    {
        // The new row is the last one, so both controls target RowDefinitions.Count - 1.
        AddGridRow();
        var caption = new TextBlock()
        {
            Text = captionIn,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            FontWeight = FontWeights.Bold
        };
        Grid.SetColumn(caption, 0);
        Grid.SetRow(caption, gridInfo.RowDefinitions.Count - 1);
        gridInfo.Children.Add(caption);

        // A read-only TextBox with no border or padding, so the value looks like plain text yet
        // can still be selected.
        var value = new TextBox()
        {
            Text = valueIn,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            FontWeight = FontWeights.Normal,
            IsReadOnly = true,
            Padding = new Thickness(0),
            BorderThickness = new Thickness(0)
        };
        // Column 2 is the star-sized value column; column 1 is only a 10-pixel gap.
        Grid.SetColumn(value, 2);
        Grid.SetRow(value, gridInfo.RowDefinitions.Count - 1);
        gridInfo.Children.Add(value);
    }

    private void AddCrLf()
    {
        // Adds an empty row of the same fixed height to separate groups of lines.
        AddGridRow();
    }

    private void AddGridRow()
    {
        gridInfo.RowDefinitions.Add(new RowDefinition()
        {
            Height = new GridLength(rowHeight, GridUnitType.Pixel)
        });
    }

    private void InitInfo()
    {
        gridInfo.RowDefinitions.Clear();
        gridInfo.ColumnDefinitions.Clear();
        // The caption column sizes itself to fit its captions.
        gridInfo.ColumnDefinitions.Add(new ColumnDefinition()
        {
            Width = new GridLength(100, GridUnitType.Auto)
        });
        gridInfo.ColumnDefinitions.Add(new ColumnDefinition()
        {
            Width = new GridLength(10)
        });
        gridInfo.ColumnDefinitions.Add(new ColumnDefinition()
        {
            Width = new GridLength(1, GridUnitType.Star)
        });
    }

    private void FinishInfo()
    {
        //do nothing
    }
}
