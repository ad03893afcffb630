namespace CALNOREN.Xaml.UI.Controls
{
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interface for header items.
    /// </summary>
    public interface IPropertyGridHeader : IPropertyGridItem
    {
        /// <summary>
        /// Gets the collapse image.
        /// </summary>
        /// <value>The collapse image.</value>
        Image CollapseImage { get; }
        
        /// <summary>
        /// Gets or sets the collapse image source.
        /// </summary>
        /// <value>The collapse image source.</value>
        ImageSource CollapseImageSource { get; set; }

        /// <summary>
        /// Gets the expand image.
        /// </summary>
        /// <value>The expand image.</value>
        Image ExpandImage { get; }
        
        /// <summary>
        /// Gets or sets the expand image source.
        /// </summary>
        /// <value>The expand image source.</value>
        ImageSource ExpandImageSource { get; set; }
        
        /// <summary>
        /// Gets the header label.
        /// </summary>
        /// <value>The header label.</value>
        TextBlock HeaderLabel { get; }
        
        /// <summary>
        /// Gets or sets the text in the header label.
        /// </summary>
        /// <value>The text in the header label.</value>
        string HeaderLabelText { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PropertyGridCategory"/> is expanded.
        /// </summary>
        /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
        bool IsExpanded { get; set; }
    }
}
