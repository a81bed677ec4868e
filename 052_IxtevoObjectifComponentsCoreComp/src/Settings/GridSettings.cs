using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    /// <summary>
    /// Grid column settings
    /// </summary>
    [Serializable]
    public class GridColumnSetting
    {
        /// <summary>
        /// Gets or sets the column key (Uuid from StereoTypeColumnInfoExtendedData).
        /// </summary>
        /// <value>
        /// The column key.
        /// </value>
        public string ColumnKey { get; set; }

        /// <summary>
        /// Gets or sets the width of the column.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public double? Width { get; set; }

        /// <summary>
        /// Gets or sets the index of the column.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public long Index { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this column is hidden.
        /// </summary>
        /// <value>
        /// <c>true</c> if this column is hidden; otherwise, <c>false</c>.
        /// </value>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnSetting"/> class.
        /// </summary>
        public GridColumnSetting()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnSetting"/> class.
        /// </summary>
        /// <param name="columnKey">The column key.</param>
        /// <param name="width">The width.</param>
        public GridColumnSetting(string columnKey, double? width)
        {
            // This constructor leaves Index at 0 and IsHidden false, so several columns built with
            // it all share index 0.
            this.ColumnKey = columnKey;
            this.Width = width;
        } 

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnSetting"/> class.
        /// </summary>
        /// <param name="columnKey">The column key.</param>
        /// <param name="width">The width.</param>
        /// <param name="index">The index.</param>
        /// <param name="isHidden">if set to <c>true</c> [is hidden].</param>
        public GridColumnSetting(string columnKey, double? width, long index, bool isHidden)
        {
            this.ColumnKey = columnKey;
            this.Width = width;
            this.Index = index;
            this.IsHidden = isHidden;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnSetting"/> class.
        /// </summary>
        /// <param name="columnKey">The column key.</param>
        /// <param name="width">The width.</param>
        /// <param name="isVisible">if set to <c>false</c> the column is hidden.</param>
        /// <param name="version">The index.</param>
        public GridColumnSetting(string columnKey, double? width, bool isVisible, long version)
            : this(columnKey, width, version, !isVisible)
        {
        }
    }

    /// <summary>
    /// Grid settings
    /// </summary>
    public class GridSettings
    {
        /// <summary>
        /// Gets or sets the column widths.
        /// </summary>
        /// <value>
        /// The column settings.
        /// </value>
        public List<GridColumnSetting> ColumnSettings { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public double? Width { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GridSettings"/> is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsFilterBarVisible { get; set; }

        /// <summary>
        /// Gets or sets the size of the grid paging page.
        /// </summary>
        /// <value>
        /// The size of the grid paging page.
        /// </value>
        public long? GridPagingPageSize { get; set; }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns> The serialized string.</returns>
        public string Serialize()
        {
            // Serialization uses the runtime type, so an instance of a subclass is written with
            // its subclass members.
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            StringWriter stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Creates a <see cref="GridSettings"/> object from the given serialized data.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns>The created object.</returns>
        public static GridSettings CreateFromSerializedString(string serializedData)
        {
            // Blank input gives null without trying to parse it.
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            GridSettings result = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GridSettings));
                StringReader stringReader = new StringReader(serializedData);
                // Any parsing failure is swallowed below and gives null, the same as blank input;
                // callers have to treat null as "use the defaults".
                result = (GridSettings)serializer.Deserialize(stringReader);
            }
            catch (Exception)
            {
                // Do nothing here, because if it fails the null is returned
            }

            return result;
        }
    }
}
