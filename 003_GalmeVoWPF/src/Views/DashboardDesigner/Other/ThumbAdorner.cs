/*
 * Draws a Thumb above an adorned element through a single ContentPresenter, its only visual child.
 * The Thumb is set once in the constructor and read back from the presenter's content. Measuring
 * uses the presenter's desired size, and arranging sizes the presenter to the element's rendered
 * size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class ThumbAdorner : Adorner
{
    private readonly ContentPresenter _contentPresenter;
    private readonly VisualCollection _visuals;

    public ThumbAdorner(UIElement adornedElement, Thumb content)
        : base(adornedElement)
    {
        _visuals = new VisualCollection(this);

        _contentPresenter = new ContentPresenter();

        _visuals.Add(_contentPresenter);

        Thumb = content;
    }
    
    protected override int VisualChildrenCount => _visuals.Count;

    public Thumb? Thumb
    {
        get => _contentPresenter.Content as Thumb;
        private set => _contentPresenter.Content = value;
    }

    protected override Size MeasureOverride(Size constraint)
    {
        _contentPresenter.Measure(constraint);

        return _contentPresenter.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // The rendered size of the adorned element is used instead of finalSize, so the thumb
        // spans the element.
        var rect = new Rect(0D, 0D, AdornedElement.RenderSize.Width,    AdornedElement.RenderSize.Height);
        _contentPresenter.Arrange(rect);
        return _contentPresenter.RenderSize;
    }

    protected override Visual GetVisualChild(int index)
    {
        return _visuals[index];
    }
}
