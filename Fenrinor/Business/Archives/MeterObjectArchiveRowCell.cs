/*
 * Holds one cell of an archive row: its text value plus an optional linked object, exposed as
 * CellMov. ToString returns the text, so a cell prints as its value.
 */
namespace Fenrinor.Business.Archives
{
    public class MeterObjectArchiveRowCell
    {
        private string cellValue;

        /// <summary>
        /// Typed as object, so anything can be attached. It is null when the single-argument
        /// constructor is used.
        /// </summary>
        private object cellObject;

        public MeterObjectArchiveRowCell(string cellValue, object Mov)
        {
            this.cellValue  = cellValue;
            this.cellObject = Mov;
        }

        public MeterObjectArchiveRowCell(string cellValue)
        {
            this.cellValue = cellValue;
            this.cellObject = null;
        }

        /// <summary>
        /// Chains to the two-argument constructor, which gives an empty string value and no linked
        /// object.
        /// </summary>
        public MeterObjectArchiveRowCell():this( string.Empty, null )
        {
        }

        public object CellMov
        {
            get 
            {
                return this.cellObject;
            }

            set
            {
                this.cellObject = value;
            }
        }

        public string Cellvalue
        {
            get 
            {
                return this.cellValue;
            }

            set
            {
                this.cellValue = value;
            }
        }

        public override string ToString()
        {
            return this.Cellvalue;
        }
    }
}
