using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Modules
{
    public class Profiles
    {
        private byte[] spd;

        /// <summary>
        /// Gets the Jedec default profile.
        /// </summary>
        public readonly IProfile Jedec;
        /// <summary>
        /// Gets the xmp certified profile.
        /// </summary>
        public readonly IProfile XmpCertified;
        /// <summary>
        /// Gets the xmp expreme profile.
        /// </summary>
        public readonly IProfile XmpExtreme;

        /// <summary>
        /// Initializes a new instance of the <see cref="Profiles"/> class.
        /// </summary>
        /// <param name="spd">The spd.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Profiles(byte[] spd)
        {
            // The array is shared by reference with every profile, and profiles read it on each
            // property access. Later changes to its bytes therefore show up in the results.
            // Out-of-range offsets throw only when a property is read, not here.
            this.spd = spd;

            // 11 = DDR3 12 = DDR4 
            switch (spd[2])
            {
                // DDR3
                case 11:
                    // Arguments are byte offsets into spd, in constructor order. The highest DDR3
                    // offset is 230, so the array needs at least 231 bytes.
                    Jedec = new Ddr3Profile(this.spd, 10, 11, 6, 12, 16, 14, 15, 20, 18, 21, 22);
                    XmpCertified = new Ddr3Profile(this.spd, 180, 181, 185, 186, 187, 188, 189, 191, 192, 194, 195);
                    XmpExtreme = new Ddr3Profile(this.spd, 182, 183, 220, 221, 222, 223, 224, 226, 227, 229, 230);
                    break;
                // DDR4
                case 12:
                    // The highest DDR4 offset is 478, so the array needs at least 479 bytes.
                    Jedec = new Ddr4Profile(this.spd, 11, 18, 125, 24, 123, 20, 21, 22, 23, 26, 121, 25, 122, 27, 28);
                    XmpCertified = new Ddr4Profile(this.spd, 393, 396, 431, 401, 430, 397, 398, 399, 400, 403, 428, 402,
                        429, 404, 405);
                    XmpExtreme = new Ddr4Profile(this.spd, 440, 443, 478, 448, 477, 444, 445, 446, 447, 450, 475, 449,
                        476, 451, 452);
                    break;
            }
        }
    }
}
