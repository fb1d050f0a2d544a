/*
 * Gathers decoder property settings as id and value pairs and pushes them to a
 * SwiftDecoderAssembly in one pass. Callers first add pairs with AddSymbologyOperator, which
 * stores them in a dictionary keyed by property id. They then call WriteConfig, which hands each
 * pair to SDSet. The nested enums supply the property ids and symbology bit values, and the
 * constants give group masks over those bits. Stored pairs stay after writing, so WriteConfig can
 * be repeated, but the same property cannot be added twice.
 */
using System;
using System.Collections.Generic;

namespace MiveRix.Embedded.SwiftDecoder
{
    /// <summary>
    /// Collects symbology configuration options and writes them to the decoder
    /// </summary>
    public class SymbologyConfigurator : IDisposable
    {
        #region Constants

        public const uint CONST_CORE = 0x01;
        public const uint CONST_AGC = 0x02;

        public const uint CONST_MANOP = 0x00000400;
        public const uint CONST_UNOP = 0x00010000;

        public const uint CONST_PD = 0x00100000;
        public const uint CONST_DP = 0x02000000;
        public const uint CONST_USPS4CB = 0x80000000;

        public const uint CONST_VER1D = 0x00000020;
        public const uint CONST_VERPN = 0x00000080;
        public const uint CONST_VERPDF = 0x00000200;
        public const uint CONST_VERDM = 0x00002000;

        public const uint CONST_BF = 0x00000001;
        public const uint CONST_UNDECODABLE_POSTAL = 0x00000008;

        /// <summary>
        /// The full group is the linear and postal groups combined plus more bits. 0x14C49274 |
        /// 0x88222088 = 0x9CE6B2FC, and the extra 0x00084900 covers DataMatrix 0x0100, MaxiCode
        /// 0x0800, QR 0x4000 and Aztec 0x080000. Likewise 0x404F | 0x1000 = 0x504F, and the EX
        /// value 0x505F adds OCR 0x0010.
        /// </summary>
        public const uint CONST_SYMBOLOGIES_GROUP = 0x9CEEFBFC;
        public const uint CONST_SYMBOLOGIES_GROUP_EX = 0x0000505F;

        /// <summary>
        /// The linear mask bits match Symbologies values: for example, low byte 0x74 covers UPC
        /// 0x04, Code128 0x10, Code39 0x20 and Codabar 0x40. The EX mask 0x404F covers Matrix25,
        /// Telepen, NEC25, Trioptic, HK25 and KoreaPost.
        /// </summary>
        public const uint CONST_LINEAR_SYMBOLOGIES_GROUP = 0x14C49274;
        public const uint CONST_LINEAR_SYMBOLOGIES_GROUP_EX = 0x0000404F;

        /// <summary>
        /// The postal mask is AustrianPost 0x08, PLANET 0x80, POSNET 0x2000, JapanPost 0x020000,
        /// BritishPost 0x200000, UPU 0x08000000 and CONST_USPS4CB 0x80000000 added together; its EX
        /// mask is the InfoMail bit.
        /// </summary>
        public const uint CONST_POSTAL_SYMBOLOGIES_GROUP = 0x88222088;
        public const uint CONST_POSTAL_SYMBOLOGIES_GROUP_EX = 0x00001000;

        #endregion Constants

        #region Enumerations

        /// <summary>
        /// List of supported symbol property
        /// </summary>
        public enum SymbologyProperty : int
        {
            /// <summary>
            /// These ids become the dictionary key and are passed to SDSet. Entries for one
            /// symbology share their upper digits, e.g. all Code128 ids start 0x400102. Declaration
            /// order does not follow value order, as CodaBlockFEnable 0x40010205 shows.
            /// </summary>
            AztecEnable = 0x40011201,

            CodaBarEnable = 0x40010101,
            CodaBarChecksum = 0x40010102,
            CodaBarShortMargin = 0x40010103,
            CodaBarImproveBounds = 0x40010104,

            Code128Enable = 0x40010201,
            Code128ShortMargin = 0x40010202,
            Code128SuppressCBConflict = 0x40010206,
            Code128Partial = 0x40010207,
            Code128ImproveBounds = 0x40010208,
            CodaBlockFEnable = 0x40010205,

            Code39Enable = 0x40010301,
            Code39Checksum = 0x40010302,
            Code39FullASCII = 0x40010303,
            Code39ShortMargin = 0x40010304,
            Code39SuppressCBConflict = 0x40010306,
            Code39Partial = 0x40010309,
            Code39ImproveBounds = 0x40010310,
            CodaBlockAEnable = 0x40010305,
            TriopticEnable = 0x40010307,
            TriopticShortMargin = 0x40010308,

            DataMatrixEnable = 0x40010401,
            DataMatrixRect = 0x40010402,
            DataMatrixMaxModuleCount = 0x40010403,
            DataMatrixMaxModuleSize = 0x40010404,
            DataMatrixMinModuleCount = 0x40010405,
            DataMatrixMinModuleSize = 0x40010406,
            DataMatrixOrientations = 0x40010407,
            DataMatrixSubregionLeft = 0x40010408,
            DataMatrixSubregionTop = 0x40010409,
            DataMatrixSubregionWidth = 0x40010410,
            DataMatrixSubregionHeight = 0x40010411,
            DataMatrixNonSquareModules = 0x40010412,
            DataMatrixShiftedTiles = 0x40010413,
            DataMatrixLowContrast = 0x40010414,
            DataMatrixBinaryImprovement = 0x40010415,
            DataMatrixSymbolSize = 0x40010416,

            I25Enable = 0x40010501,
            I25Checksum = 0x40010502,
            I25Lengths = 0x40010503,
            I25ShortMargin = 0x40010504,
            I25Partial = 0x40010505,
            I25ImproveBounds = 0x40010506,
            LinearSubregionLeft = 0x40012001,
            LinearSubregionTop = 0x40012002,
            LinearSubregionWidth = 0x40012003,
            LinearSubregionHeight = 0x40012004,

            MaxiCodeEnable = 0x40010601,

            PDF417Enable = 0x40010701,
            MicroPDF417Enable = 0x40010702,
            MicroPDF417ImproveBounds = 0x40010704,

            PostalEnable = 0x40010801,
            PostalMinBarCount = 0x40010802,
            PostalOrientations = 0x40010803,
            PostalMaxBarCount = 0x40010804,
            PostalUndecodableLeft = 0x40010805,
            PostalUndecodableTop = 0x40010806,
            PostalUndecodableWidth = 0x40010807,
            PostalUndecodableHeight = 0x40010808,

            PostalSubregionLeft = 0x40010809,
            PostalSubregionTop = 0x40010810,
            PostalSubregionWidth = 0x40010811,
            PostalSubregionHeight = 0x40010812,
            PostalAPZeroFCC = 0x40010813,

            QREnable = 0x40010901,
            QRNonSquareModules = 0x40010902,
            QRSymbolSize = 0x40010904,

            UPCEnable = 0x40011001,
            UPCExpansion = 0x40011002,
            UPCSupplementals = 0x40011003,
            UPCShortMargin = 0x40011004,
            UPCExtraProcessing = 0x40011005,
            UPCImproveBounds = 0x40011006,

            Code93Enable = 0x40011101,
            Code93ShortMargin = 0x40011102,
            Code93ImproveBounds = 0x40011103,
            RSSEnable = 0x40011301,

            CompositeCodeEnable = 0x40011401,

            S252SSEnable = 0x40011501,
            S252SSLengths = 0x40011502,
            S252SSImproveBounds = 0x40011505,
            S253SSEnable = 0x40011503,
            S253SSLengths = 0x40011504,
            S253SSImproveBounds = 0x40011506,

            MSIPlesseyEnable = 0x40011601,
            MSIPlesseyChecksum = 0x40011602,
            MSIPlesseyImproveBounds = 0x40011603,

            PharmacodeEnable = 0x40011701,
            PharmacodeMinBarCount = 0x40011702,
            PharmacodeMaxBarCount = 0x40011703,
            PharmacodeMinValue = 0x40011704,
            PharmacodeMaxValue = 0x40011705,
            PharmacodeOrientation = 0x40011706,
            PharmacodeReverse = 0x40011707,
            PharmacodeColorBars = 0x40011708,

            Code11Enable = 0x40011801,
            Code11Checksum = 0x40011802,
            Code11ImproveBounds = 0x40011803,

            Matrix25Enable = 0x40011901,
            Matrix25Checksum = 0x40011902,
            Matrix25Lengths = 0x40011903,
            Matrix25ImproveBounds = 0x40011904,

            TelepenEnable = 0x40012101,
            TelepenImproveBounds = 0x40012103,

            NEC25Enable = 0x40012201,
            NEC25Checksum = 0x40012202,
            NEC25Lengths = 0x40012203,
            NEC25ImproveBounds = 0x40012204,

            HK25Enable = 0x40012601,
            HK25Lengths = 0x40012602,
            HK25ImproveBounds = 0x40012603,

            KoreaPostEnable = 0x40013501,
            KoreaPostChecksum = 0x40013502,
            KoreaPostReverse = 0x40013503,

            OCREnable = 0x40012301,
            OCRUserTemplates = 0x50012302, 
            OCRActiveTemplates = 0x40012303,
            OCRSingleRow = 0x40012304,
            OCRPreferredOrientation = 0x40012305,
            OCRStripChecksums = 0x40012306,
            OCRCharDisable = 0x40012307,
            OCRBusyBackground = 0x40012308,
            OCRIssueUncertain = 0x40012309,
            OCRIgnorePassportChecksums = 0x40012310,

            VerLinearEnable = 0x40012501,
            VerLinearGrade = 0x40012502,
            VerLinearNumScans = 0x40012503,
            VerLinearRefMin = 0x40012504,
            VerLinearRefMax = 0x40012505,
            VerLinearDPI = 0x40012506,
            VerLinearAperture = 0x40012507,

            VerPDFEnable = 0x40013101,
            VerPDFExtraOutput = 0x40013102,
            VerPDFAperture = 0x40013103,

            VerDataMatrixEnabled = 0x40013401,

            VerPostalEnable = 0x40012701,
            VerPostalMailType = 0x40012702,

            MiscTag = 0x40005001,
            MiscMin1DHeight = 0x40005002,
            MiscOPMode = 0x40005003,
            MiscIssueIdenticalSymbols = 0x40005004,
            MiscLowAspectRatio = 0x40005005,
            MiscLowContrastImprovements = 0x40005006,
            MiscMax1DLength = 0x40005007,
            MiscUndecodableSymbols = 0x40005008,
            /// <summary>
            /// MiscUndecodableSymbols and MiscUndecodableSymbol share 0x40005008, so they cast to
            /// the same dictionary key, and adding both makes AddSymbologyOperator throw.
            /// </summary>
            MiscUndecodableSymbol = 0x40005008,
            MiscMisencodedSymbols = 0x40005009,

            MiscSubregionProcessing = 0x40005010,
            MiscImprovements = 0x40005011,
            MiscDynamicProcessing = 0x40005012,
            MiscBlackLevel = 0x40005013,
            MiscUndecodableSymbolsEx = 0x40005014,
            MiscECIHandling = 0x40005018,
            MiscIssueIdenticalSpacing = 0x40005019,
            MiscDecodeLatency = 0x40005021,
            MiscDynamicProcessingRegions = 0x40005022
        }

        /// <summary>
        /// List of supported symbologies
        /// </summary>
        public enum Symbologies : int
        {
            /// <summary>
            /// Values are bit masks with one flag per family. Variants such as CodaBlockF 0x0011,
            /// RSSEXP 0x8001 or KIX 0x200001 add a low bit to their family's flag, so they are not
            /// single bits. For example, RSS14 0x8008 also contains AustrianPost's 0x0008 bit, and
            /// a bitwise test against it matches both.
            /// </summary>
            UPC = 0x0004,
            AustrianPost = 0x0008,
            Code128 = 0x0010,
            CodaBlockF = 0x0011,
            Code39 = 0x0020,
            CodaBlockA = 0x0021,
            Codabar = 0x0040,
            PLANET = 0x0080,
            DataMatrix = 0x0100,
            Interleaved25 = 0x0200,
            MaxiCode = 0x0800,
            PDF = 0x1000,
            POSNET = 0x2000,
            QR = 0x4000,
            RSS = 0x8000,
            RSSEXP = 0x8000 | 0x0001,
            RSSEXPST = 0x8000 | 0x0002,
            RSS14LIM = 0x8000 | 0x0004,
            RSS14 = 0x8000 | 0x0008,
            RSS14ST = 0x8000 | 0x0010,
            JapanPost = 0x020000,
            Code93 = 0x040000,
            Aztec = 0x080000,
            BritishPost = 0x200000,
            KIX = 0x200000 | 0x0001,
            Straight25 = 0x400000,
            Straight253SS = 0x400000 | 0x0001,
            MSIPlessey = 0x0800000,
            PharmaCode = 0x4000000,
            UPU = 0x8000000,
            Code11 = 0x10000000,
        }

        /// <summary>
        /// List of supported manual and unified symbolgies
        /// </summary>
        public enum SymbologiesEx : int
        {
            /// <summary>
            /// These bits line up with the *_GROUP_EX constants rather than the plain group masks.
            /// </summary>
            Matrix25 = 0x0001,
            Telepen = 0x0002,
            NEC25 = 0x0004,
            Trioptic = 0x0008,
            OCR = 0x0010,

            HK25 = 0x0040,

            InfoMail = 0x1000,
            KoreaPost = 0x4000
        }

        #endregion Enumerations

        #region Member variables

        /// <summary>
        /// Maps a property id (the uint cast of a SymbologyProperty) to its value; as a dictionary
        /// key, each id appears at most once, so a write never sends the same property twice.
        /// </summary>
        private Dictionary<uint, int> m_symbologyProperties;

        #endregion

        #region constructors/destructors

        public SymbologyConfigurator()
        {
            // The try/catch here and in the dispose methods rethrows with a bare throw, which
            // keeps the original stack trace, so it adds no handling.
            try
            {
                m_symbologyProperties = new Dictionary<uint, int>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion constructors/destructors

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // Calls Dispose(true) and then SuppressFinalize, so the finalizer does not run a
                // second cleanup after an explicit Dispose.
                Dispose ( true );
				GC.SuppressFinalize ( this );
            }
            catch (Exception)
            {
                throw;
            }
        }

        ~SymbologyConfigurator()
        {            
            // Runs only if Dispose was never called; it passes false so that only unmanaged
            // cleanup would apply.
            Dispose ( false );
        }

        /// <summary>
        /// This virtual hook has an empty body here. The instance holds only a managed dictionary,
        /// so disposing releases nothing beyond skipping finalization; subclasses can override it
        /// to add their own cleanup.
        /// </summary>
        protected virtual void Dispose ( bool Disposing )
        {
            try
            {
            }
            catch (Exception)
            {
                throw;
            }            
        }

        #endregion

        /// <summary>
        /// Add a property and desired value to the symbology configuration to be applied
        /// </summary>
        /// <param name="property">The property to be set</param>
        /// <param name="value">The desired value to be set</param>
        public void AddSymbologyOperator(SymbologyProperty property, int value)
        {
            // Dictionary.Add throws ArgumentException if the property was already added, including
            // through an alias with the same numeric value. The value is stored as given, with no
            // range check.
            m_symbologyProperties.Add((uint)property, value);
        }

        /// <summary>
        /// Writes the configuration values in the array to the selected decoder assembly
        /// </summary>
        /// <param name="oDecodeAssembly">existing SwiftDecoder assembly object</param>
        public void WriteConfig ( ref SwiftDecoderAssembly oDecodeAssembly )
        {
            // oDecodeAssembly is passed by ref but never reassigned, so the caller's variable is
            // unchanged. The pairs are not cleared afterwards, so calling again resends them all.
            try
            {
                // The enumeration order of a Dictionary is unspecified, so the SDSet calls are not
                // guaranteed to follow the order in which pairs were added.
                foreach (KeyValuePair<uint, int> keyval in this.m_symbologyProperties)
                {
                    // An exception from SDSet ends the loop, so properties before it stay written
                    // and the rest are not sent. With an empty dictionary no call is made, and a
                    // null assembly only fails once there is a pair to write.
                    oDecodeAssembly.SDSet ( keyval.Key, keyval.Value );
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }   
}
