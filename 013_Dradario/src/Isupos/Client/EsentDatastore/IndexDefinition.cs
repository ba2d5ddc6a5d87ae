/*
 * Describes one ESENT index for CreateTable: its name, key string, creation flags and density.
 * Density starts at 70 and is clamped to the range 0 to 100 whenever it is set. Length comes from
 * the key string, so it counts the trailing null characters.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore
{
    public class IndexDefinition
    {
        protected CreateIndexGrbit _grbit;
        protected int _density = 70;

        public string Name { get; set; }
        public string Definition { get; set; }
        public CreateIndexGrbit GRbit { get { return this._grbit; } set { _grbit = value; } }
        public int Density
        {
            get
            {
                return _density;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: 150 stores 100 and -5
                // stores 0.
                if (value < 0)
                {
                    _density = 0;
                    return;
                }

                if (value > 100)
                {
                    _density = 100;
                    return;
                }
        
                _density = value; 
            }
        }
        /// <summary>
        /// For "+Id\0\0" this gives 5, which includes both null terminators that ESENT expects at
        /// the end of the key list.
        /// </summary>
        public int Length { get { return this.Definition.Length; } }
    }
}
