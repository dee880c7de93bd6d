using System.Collections.Generic;
using System.Drawing;
using FireFormPDF;

namespace FireFormInterfaces
{
    /// <summary>How a print class lays out and prints its pages.</summary>
    public class PrintParameters
    {
        /// <summary>
        /// Sequential fills the slots of a page with consecutive forms; SameRecipientPerPage gives
        /// each form a page of its own, repeated in every slot.
        /// </summary>
        public enum FormKindEnum { Sequential, SameRecipientPerPage }

        /// <summary>White paper prints the layout's own art; PrePrinted stock gets only the values.</summary>
        public enum PrintTypeEnum { White, PrePrinted }

        public FormKindEnum FormKind { get; set; }
        public PrintTypeEnum PrintType { get; set; }
        public bool IsDraft { get; set; }

        /// <summary>Fields added to the slots of every page.</summary>
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();

        /// <summary>Moves the printed page, in points: +X to the right, +Y down the paper.</summary>
        public PointF PrePrintedOffset { get; set; }

        /// <summary>
        /// Points added to the page's width and height: the printed image is scaled by
        /// (width + Width) / width and (height + Height) / height.
        /// </summary>
        public SizeF PrePrintedSizeOffset { get; set; }
    }
}
