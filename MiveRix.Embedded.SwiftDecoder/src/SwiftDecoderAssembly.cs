using System;
using System.Text;
using System.Runtime.InteropServices;

namespace MiveRix.Embedded.SwiftDecoder
{
  public class SwiftDecoderAssembly {
    // Result callback delegate.
    private delegate void SDCallbackDelegate(IntPtr Handle);
    // Status callback delegate.
    public delegate void SDStatusCallbackDelegate(IntPtr Handle, int Status);

    // Library Handle.
    internal IntPtr m_SDHandle = IntPtr.Zero;
    // Count results returned through the result delegate in case more than one result is returned.
    internal static int m_SDResultCount = 0;

    /// <summary>
    /// Returned by a native call that fails. Zero, the same value as ResultCodes.ERR_INIT.
    /// </summary>
    internal const int RESULT_OPER_FAIL = 0;
    internal const int SD_RESULT_MAX = 1;
    internal const int SD_RESULT_BUFFER_SIZE = 4096;

    // Last event arguments raised.
    private SDProgressEventArgs SDProgress;
    private SDResultEventArgs SDResult;
    private SDStatusEventArgs SDStatus;

    // Callback delegates handed to the library, kept alive while registered.
    private SDCallbackDelegate m_ResultCallback;
    private SDCallbackDelegate m_ProgressCallback;
    private SDStatusCallbackDelegate m_StatusCallback;

    // Functions declarations
    [DllImport("SD2.dll", EntryPoint="SD_ComputeAGC", CharSet = CharSet.Unicode)]
    private static extern Int32 ComputeAGC([In] IntPtr Handle);
    [DllImport("SD2.dll", EntryPoint="SD_Create", CharSet = CharSet.Unicode)]
    private static extern IntPtr Create();
    [DllImport("SD2.dll", EntryPoint="SD_Decode", CharSet = CharSet.Unicode)]
    private static extern Int32 Decode([In] IntPtr Handle);
    [DllImport("SD2.dll", EntryPoint="SD_Destroy", CharSet = CharSet.Unicode)]
    private static extern Int32 Destroy([In] IntPtr Handle);
    [DllImport("SD2.dll", EntryPoint="SD_GetLastError", CharSet = CharSet.Unicode)]
    private static extern Int32 GetLastError();
    /// <summary>
    /// All Get overloads bind the same SD_Get entry point. The overload chosen must match the type
    /// the library writes for that property, because nothing here checks it.
    /// </summary>
    [DllImport("SD2.dll", EntryPoint="SD_Get", CharSet = CharSet.Unicode)]
    private static extern Int32 Get([In] IntPtr Handle, [In] UInt32 Property, [Out] byte[] Data);
    [DllImport("SD2.dll", EntryPoint="SD_Get", CharSet = CharSet.Unicode)]
    private static extern Int32 Get([In] IntPtr Handle, [In] UInt32 Property, [In, Out] ref Int32 Data);
    [DllImport("SD2.dll", EntryPoint="SD_Get", CharSet = CharSet.Unicode)]
    private static extern Int32 Get([In] IntPtr Handle, [In] UInt32 Property, [In, Out] ref IntPtr Data);
    [DllImport("SD2.dll", EntryPoint="SD_Get", CharSet = CharSet.Unicode)]
    private static extern Int32 Get([In] IntPtr Handle, [In] UInt32 Property, [In, Out] ref STRUCT_POINT Data);
    [DllImport("SD2.dll", EntryPoint="SD_Get", CharSet = CharSet.Unicode)]
    private static extern Int32 Get([In] IntPtr Handle, [In] UInt32 Property, [In, Out] ref STRUCT_BOUNDS Data);
    [DllImport("SD2.dll", EntryPoint="SD_Get", CharSet = CharSet.Unicode)]
    private static extern Int32 Get([In] IntPtr Handle, [In] UInt32 Property, [In, Out] ref STRUCT_CIRC_BUFFER_STATE Data);
    [DllImport("SD2.dll", EntryPoint="SD_Set", CharSet = CharSet.Unicode)]
    private static extern Int32 Set([In] IntPtr Handle, [In] UInt32 Property, [In] IntPtr Data);
    [DllImport("SD2.dll", EntryPoint="SD_Set", CharSet = CharSet.Unicode)]
    private static extern Int32 Set([In] IntPtr Handle, [In] UInt32 Property,
                                    [In, MarshalAs(UnmanagedType.FunctionPtr)] SDCallbackDelegate Data);
    [DllImport("SD2.dll", EntryPoint="SD_Set", CharSet = CharSet.Unicode)]
    private static extern Int32 Set([In] IntPtr Handle, [In] UInt32 Property,
                                    [In, MarshalAs(UnmanagedType.FunctionPtr)] SDStatusCallbackDelegate Data);
    [DllImport("SD2.dll", EntryPoint="SD_Set", CharSet = CharSet.Unicode)]
    private static extern Int32 Set([In] IntPtr Handle, [In] UInt32 Property, [In] Int32 Data);
    [DllImport("SD2.dll", EntryPoint="SD_Set", CharSet = CharSet.Unicode)]
    private static extern Int32 Set(IntPtr Handle, [In] UInt32 Property, [In] byte[] Data);
    [DllImport("SD2.dll", EntryPoint="SD_Set", CharSet = CharSet.Unicode)]
    private static extern Int32 Set(IntPtr Handle, [In] UInt32 Property, [In] STRUCT_CIRC_BUFFER_STATE Data);

    // Library handle.
    public IntPtr Handle {
      get {
        // Each instance reports its own handle.
        return m_SDHandle;
      }
    } // Handle property.

    // Progress event args.
    public class SDProgressEventArgs {
      private readonly IntPtr m_Handle;

      internal SDProgressEventArgs(IntPtr Handle) {
        m_Handle = Handle;
      } // Constructor.

      public IntPtr Handle {
        get {
          return m_Handle;
        }
      } // Handle property.
    } // class SDProgressEventArgs.

    // Progress event delegate.
    public delegate void SDProgressEventHandler(object sender, SDProgressEventArgs e);

    // Progress event.
    public event SDProgressEventHandler SDProgressEvent;

    // Progress event on raise event.
    protected virtual void OnSDProgressEvent(SDProgressEventArgs e) {
      if (SDProgressEvent != null) {
        // Handlers run inside the library's progress callback, before control returns to the
        // library.
        SDProgressEvent(this, e);
      } // if SDProgressEvent != null.
    } // OnSDProgressEvent.

    // Result event args.
    public class SDResultEventArgs {
      private readonly IntPtr m_Handle;
      private readonly Int32 m_Len;
      private readonly Int32 m_CodeType;
      private readonly byte[] m_Result;
      private readonly bool m_SymbolEx;

      internal SDResultEventArgs(IntPtr Handle, Int32 CodeType, Int32 Len, byte[] Result, bool SymbolEx) {
        m_Handle = Handle;
        m_CodeType = CodeType;
        m_Len = Len;
        m_Result = Result;
        m_SymbolEx = SymbolEx;
      } // Constructor.

      public IntPtr Handle {
        get {
          return m_Handle;
        }
      } // Handle property.

      public Int32 CodeType {
        get {
          return m_CodeType;
        }
      } // CodeType property.

      public Int32 Length {
        get {
          return m_Len;
        }
      } // Length property.

      public byte[] Result {
        get {
          return m_Result;
        }
      } // Result property.

      public bool SymbolEx {
        get {
          return m_SymbolEx;
        }
      } // SymbolEx property.
    } // SDResultEventArgs.

    // Result event delegate.
    public delegate void SDResultEventHandler(object sender, SDResultEventArgs e);

    // Result event.
    public event SDResultEventHandler SDResultEvent;

    // Result event on raise event.
    protected virtual void OnSDResultEvent(SDResultEventArgs e) {
      if (SDResultEvent != null) {
        // Handlers run inside the library's result callback. An exception from a handler skips
        // nothing, since the counter reset follows in the callback's finally block.
        SDResultEvent(this, e);
      } // if SDResultEvent != null.
    } // OnSDResultEvent.

    // Status Callback Event Arguments.
    public class SDStatusEventArgs {
      private readonly IntPtr m_Handle;
      private readonly Int32 m_Status;

      internal SDStatusEventArgs(IntPtr Handle, Int32 Status) {
        m_Handle = Handle;
        m_Status = Status;
      } // Constructor.

      public IntPtr Handle {
        get {
          return m_Handle;
        }
      } // Handle property.

      public Int32 Status {
        get {
          return m_Status;
        }
      } // Status property.
    } // SDStatusEventArgs.

    // Status event delegate.
    public delegate void SDStatusEventHandler(object sender, SDStatusEventArgs e);

    // Status event.
    public event SDStatusEventHandler SDStatusEvent;

    // Status event on raise event.
    protected virtual void OnSDStatusEvent(SDStatusEventArgs e) {
      if (SDStatusEvent != null) {
        // Handlers run inside the library's status callback.
        SDStatusEvent(this, e);
      } // if SDStatusEvent != null.
    } // OnSDStatusEvent.

    // AGC module properties.
    public enum AGCProperty : int {
      AGC_EXPOSURE_QUALITY = 0x40002001,
      AGC_NEXT_GAIN = 0x40002002,
      AGC_SAMPLING_OPTIONS = 0x40002003,
    } // enum AGCProperty.

    // Status values reported through the status callback.
    public enum CBStatus : int {
      STATUS_NO_COMPOSITE = 1,
      STATUS_COARSE_FIND_COMPLETE = 2,
    } // enum CBStatus.

    // Callback module properties.
    public enum CallbackProperty : int {
      CALLBACK_RESULT = 0x40003001,
      CALLBACK_PROGRESS = 0x40003002,
      CALLBACK_TIMER = 0x40003003,
      CALLBACK_STATUS = 0x40003004,
    } // enum CallbackProperty.

    // Data Matrix Orientations.
    public enum DMOrientations : int {
      DM_AXIS_ALIGNED = 0,
      DM_OMNIDIRECTIONAL = 1,
    } // DMOrientations.

    // General property values.
    public enum GeneralValue : int {
      CONST_DISABLED = 0,
      CONST_ENABLED = 1,
      CONST_STRIPPED = 2,
      /// <summary>
      /// This shares 2 with CONST_STRIPPED, so a value of 2 converted back to this enum cannot tell
      /// the two names apart.
      /// </summary>
      CONST_INVERSE_ENABLED = 2,
    } // GeneralValue.

    // Image module properties.
    public enum ImageProperty : int {
      IMAGE_HEIGHT = 0x40004001,
      IMAGE_LINE_DELTA = 0x40004002,
      IMAGE_MIRRORED = 0x40004003,
      // Memory address of the image array.
      IMAGE_POINTER = 0x40004004,
      IMAGE_RATIO_X = 0x40004007,
      IMAGE_RATIO_Y = 0x40004008,
      IMAGE_TYP_DENSITY = 0x40004006,
      IMAGE_WIDTH = 0x40004005,
      CIRCULAR_BUFFER_HEIGHT = 0x40012801,
      CIRCULAR_BUFFER_STATE = 0x40012802,
    } // ImageProperty.

    // Miscellaneous module ECI values.
    public enum MISCECI : int {
      DISABLED = 0,
      ECI = 1,
      BCI = 2,
    } // MISCECI.

    // Miscellaneous module properties.
    public enum MiscProperty : int {
      MISC_TAG = 0x40005001,
      MISC_MIN_1D_HEIGHT = 0x40005002,
      MISC_OP_MODE = 0x40005003,
      MISC_ISSUE_IDENTICAL_SYMBOLS = 0x40005004,
      MISC_LOW_ASPECT_RATIO = 0x40005005,
      MISC_LOW_CONTRAST_IMPROVEMENTS = 0x40005006,
      MISC_MAX_1D_LENGTH = 0x40005007,
      MISC_UNDECODABLE_SYMBOLS = 0x40005008,
      /// <summary>
      /// Same value as MISC_UNDECODABLE_SYMBOLS, so either name selects the same property.
      /// </summary>
      PROP_MISC_UNDECODABLE_SYMBOL = 0x40005008,
      MISC_MISENCODED_SYMBOLS = 0x40005009,
      PROP_MISC_SUBREGION_PROCESSING = 0x40005010,
      MISC_IMPROVEMENTS = 0x40005011,
      MISC_DYNAMIC_PROCESSING = 0x40005012,
      MISC_BLACK_LEVEL = 0x40005013,
      MISC_UNDECODABLE_SYMBOLS_EX = 0x40005014,
      MISC_ECI_HANDLING = 0x40005018,
      MISC_ISSUE_IDENTICAL_SPACING = 0x40005019,
      MISC_DECODE_LATENCY = 0x40005021,
      MISC_DYNAMIC_PROCESSING_REGIONS = 0x40005022,
    } // MiscProperty.

    // Different decoder status return codes.
    public enum ResultCodes : int {
      /// <summary>
      /// Zero plays two roles here. The native calls return it to signal failure, and
      /// LastDecodeResult treats it as "no error". A call that fails while its last error reads 0
      /// therefore throws nothing.
      /// </summary>
      ERR_INIT = 0,
      ERR_INVALID_HANDLE = 1001,
      ERR_READ_ONLY = 1002,
      ERR_UNKNOWN_PROPERTY = 1003,
      ERR_TOO_MANY_OBJECTS = 1004,
      ERR_PROPERTY_LIFETIME = 1005,
      ERR_COMPONENT_ABSENT = 1006,
      ERR_COMPONENT_UNAUTHORIZED = 1007,
      ERR_PROPERTY_VALUE = 1008,
      ERR_IMAGE_PROPERTY_VALUE = 1009,
      ERR_INSUFFICIENT_MEMORY = 1010,
      ERR_AGC_COMPONENT_UNREACHABLE = 1011,
      ERR_ILLEGAL_FUNCTION = 1012,
    } // ResultCodes.

    // Result linkage values.
    public enum ResultLinkage : int {
      NOT_LINKED = 0, // No linkage.
      LINKED_C128 = 11,
      LINKED_RSS = 12,
      LINKED_CC_A = 21,
      LINKED_CC_B = 22,
      LINKED_CC_C = 23,
    } // enum ResultLinkage.

    // Structure for a set of 4 points.
    public struct STRUCT_BOUNDS {
      /// <summary>
      /// C# structs use sequential layout by default. Field order and Int32 widths here and in the
      /// other STRUCT_ types are what the library reads and writes, so reordering or retyping a
      /// field changes the data exchanged.
      /// </summary>
      public STRUCT_POINT Point0;
      public STRUCT_POINT Point1;
      public STRUCT_POINT Point2;
      public STRUCT_POINT Point3;
    } // typedef struct STRUCT_BOUNDS;

    // Circular buffer state structure.
    public struct STRUCT_CIRC_BUFFER_STATE {
      public Int32 FrameID;
      public Int32 Line;
      public Int32 State;
    } // STRUCT_CIRC_BUFFER_STATE.

    // PointXY structure.
    public struct STRUCT_POINT {
      public Int32 X;
      public Int32 Y;
    } // typedef struct STRUCT_POINT;

    // Linear verification grades.
    public enum VerLinearGrade : int {
      VER_LINEAR_DECODE = 1,
      VER_LINEAR_SC = 2,
      VER_LINEAR_RMIN = 4,
      VER_LINEAR_ECMIN = 8,
      VER_LINEAR_MOD = 0x10,
      VER_LINEAR_DEFECTS = 0x20,
      VER_LINEAR_DECODABILITY = 0x40,
      /// <summary>
      /// Union of all seven grade flags: 0x01 + 0x02 + 0x04 + 0x08 + 0x10 + 0x20 + 0x40 = 0x7F.
      /// </summary>
      VER_LINEAR_ISO = 0x7F,
      /// <summary>
      /// VER_LINEAR_DECODE combined with VER_LINEAR_DECODABILITY: 0x01 + 0x40 = 0x41.
      /// </summary>
      VER_LINEAR_HANDHELD = 0x41,
    } // VerLinearGrade.

    // Version module properties.
    public enum VersionProperty : int {
      VERSION_BUILD = 0x40008001,
      VERSION_COMPONENTS_AUTHORIZED = 0x40008002,
      VERSION_COMPONENTS_PRESENT = 0x40008003,
      VERSION_CONFIGURATION = 0x50008004,
      VERSION_COPYRIGHTS = 0x60008005,
      VERSION_MAJOR = 0x40008006,
      VERSION_MINOR = 0x40008007,
      VERSION_TRADEMARKS = 0x60008008,
      VERSION_COMMENTS = 0x60008009,
      VERSION_COMPANY_NAME = 0x50008010,
      VERSION_PRODUCT_NAME = 0x50008011,
      VERSION_TIMESTAMP = 0x50008012,
      VERSION_COMPONENTS_AUTHORIZED_EX = 0x40008013,
      VERSION_COMPONENTS_PRESENT_EX = 0x40008014,
    } // enum VersionProperty.

    // Property IDs
    public const UInt32 PROP_RESULT_BOUNDS = 0x70007001;
    public const UInt32 PROP_RESULT_CENTER = 0x70007002;
    public const UInt32 PROP_RESULT_SYMBOLOGY = 0x40007003;
    public const UInt32 PROP_RESULT_LENGTH = 0x40007004;
    public const UInt32 PROP_RESULT_LINKAGE = 0x40007005;
    public const UInt32 PROP_RESULT_MODIFIER = 0x40007006;
    public const UInt32 PROP_RESULT_STRING = 0x80007007;
    public const UInt32 PROP_RESULT_QRPOSITION = 0x40007008;
    public const UInt32 PROP_RESULT_QRTOTAL = 0x40007009;
    public const UInt32 PROP_RESULT_QRPARITY = 0x40007010;
    public const UInt32 PROP_RESULT_QUALITY = 0x40007011;
    public const UInt32 PROP_RESULT_QUALITY2 = 0x40007012;
    public const UInt32 PROP_RESULT_POSTAL_BARS_ANALYZED = 0x40007013;
    public const UInt32 PROP_RESULT_SYMBOLOGY_EX = 0x40007014;
    public const UInt32 PROP_RESULT_CODABLOCK_CONFLICT = 0x40007015;
    public const UInt32 PROP_RESULT_VERIFICATION_STRING = 0x80007016;
    public const UInt32 PROP_RESULT_VERIFICATION_LENGTH = 0x40007017;
    public const UInt32 PROP_RESULT_VERIFICATION_GRADE = 0x40007018;
    public const UInt32 PROP_RESULT_MODIFIER_EX = 0x40007019;
    public const UInt32 PROP_RESULT_2D_MODULESX = 0x40007020;
    public const UInt32 PROP_RESULT_2D_MODULESY = 0x40007021;
    public const UInt32 PROP_RESULT_FRAME_ID = 0x40007022;

    // Possible progress return values.
    public enum PDPhase : int {
      // Acquisition not yet successful.
      ACQ_INCOMPLETE = 0,
      // Acquisition successful.
      ACQ_COMPLETE = 1,
    } // PDPhase.

    // Progress event properties.
    public enum ProgressProperty : int {
      PROP_PROGRESS_CANCEL = 0x40006001,
    } // enum ProgressProperty.

    // Possible progress return values.
    public enum ProgressValue : int {
      // Keep trying to decode
      PROGRESS_CONTINUE = 0,
      // Abort the decoding attempt and return any results.
      PROGRESS_CANCEL = 1,
      PROGRESS_PAUSE = 2,
    } // ProgressValue.

    // Constructor
    public SwiftDecoderAssembly() {

      // Off Windows CE no handle is created, Handle stays IntPtr.Zero, and later calls pass zero
      // to the library.
      try {
        // Library running only on windows CE.
        if (Environment.OSVersion.Platform == PlatformID.WinCE) {
          // Create and initialize symbologies library.
          SDCreate();
        } // if Environment.OSVersion.Platform == PlatformID.WinCE.
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // Constructor.

    public void Dispose() {

      try {
        Dispose(true);
        // Skipped if Dispose(true) throws. The finalizer then runs Dispose(false), which releases
        // nothing.
        GC.SuppressFinalize(this);
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // Dispose.

    // Destructor
    ~SwiftDecoderAssembly() {
      //do not re-create Dispose clean-up code here.
      //Calling Dispose(false) is optimal for readability and maintainability.

      Dispose(false);
    } // Destructor.

    protected virtual void Dispose(bool Disposing) {
      // Only the Disposing path touches the library. The finalizer path releases nothing, so the
      // native handle is destroyed only through Dispose().
      if (Disposing) {
        try {
          // Release resources.
          SDDestroy();
        } // try.
        catch (System.Exception) {
          throw;
        } // catch.
      } // if Disposing.
    } // Dispose.

    // Decoder functions

    public void SDSet(UInt32 Property, Int32 Data) {

      try {
        // A zero return means the call failed. The reason is taken from the library's last error,
        // and LastDecodeResult turns any nonzero code into SDDecodeException. Every SDSet and
        // SDGet overload follows this pattern.
        if (Set(m_SDHandle, Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    public void SDSet(SymbologyConfigurator.SymbologyProperty Property, Int32 Data) {

      try {
        SDSet((UInt32)Property, Data);
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    private void SDSet(UInt32 Property, [MarshalAs(UnmanagedType.FunctionPtr)] SDCallbackDelegate Data) {

      try {
        if (Set(m_SDHandle, Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    private void SDSet(UInt32 Property, [MarshalAs(UnmanagedType.FunctionPtr)] SDStatusCallbackDelegate Data) {

      try {
        if (Set(m_SDHandle, Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    public void SDSet(UInt32 Property, byte[] Data) {

      try {
        if (Set(m_SDHandle, Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    public void SDSet(UInt32 Property, IntPtr Data) {

      try {
        if (Set(m_SDHandle, Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    public void SDSet(UInt32 Property, STRUCT_CIRC_BUFFER_STATE Data) {

      try {
        if (Set(m_SDHandle, Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDSet.

    public void SDGet(UInt32 Property, ref byte[] Data) {

      try {
        // The library fills Data in place and the reference is never reassigned. The caller must
        // pass an array already sized for the property.
        if (Get(m_SDHandle,Property, Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDGet.

    public void SDGet(UInt32 Property, ref Int32 Data) {

      try {
        if (Get(m_SDHandle, Property, ref Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDGet.

    public void SDGet(UInt32 Property, ref IntPtr Data) {

      try {
        if (Get(m_SDHandle, Property, ref Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDGet.

    public void SDGet(UInt32 Property, ref STRUCT_POINT Data) {

      try {
        if (Get(m_SDHandle, Property, ref Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDGet.

    public void SDGet(UInt32 Property, ref STRUCT_BOUNDS Data) {

      try {
        if (Get(m_SDHandle, Property, ref Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDGet.

    public void SDGet(UInt32 Property, ref STRUCT_CIRC_BUFFER_STATE Data) {

      try {
        if (Get(m_SDHandle, Property, ref Data) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDGet.

    public void SDCreate() {

      try {
        // Need to setup library in case handle is created or recreated.
        if (m_SDHandle == IntPtr.Zero) {
          // This block runs only when this instance holds no handle. Each instance creates its own
          // handle and registers its own callbacks on it.
          m_SDHandle = Create();
          // Setup delegates to get decode result callbacks.
          if (m_SDHandle != IntPtr.Zero) {
            // Each delegate is stored in a field before it is handed over as a function pointer.
            // If the native side were the only holder, the garbage collector could reclaim the
            // delegate while the library still calls it.
            m_ResultCallback = new SDCallbackDelegate(ResultCallback);
            m_ProgressCallback = new SDCallbackDelegate(ProgressCallback);
            m_StatusCallback = new SDStatusCallbackDelegate(StatusCallback);
            SDSet((UInt32)SwiftDecoderAssembly.CallbackProperty.CALLBACK_RESULT, m_ResultCallback);
            SDSet((UInt32)SwiftDecoderAssembly.CallbackProperty.CALLBACK_PROGRESS, m_ProgressCallback);
            SDSet((UInt32)SwiftDecoderAssembly.CallbackProperty.CALLBACK_STATUS, m_StatusCallback);
          }
          // Check handle in case the library has returned an unexpected value.
          if (m_SDHandle == IntPtr.Zero) {
            // This is reached only when Create returned zero. Whether anything is thrown depends
            // on the library's last error, so a zero handle with a last error of 0 returns without
            // an exception.
            LastDecodeResult(SDDecodeException.GetLastError());
          }
        } // if m_SDHandle == IntPtr.Zero.
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDCreate.

    public void SDDestroy() {

      try {
        // Once the handle is zero, repeated calls do nothing.
        if (m_SDHandle != IntPtr.Zero) {
          if (Destroy(m_SDHandle) == RESULT_OPER_FAIL) {
            LastDecodeResult(SDDecodeException.GetLastError());
          }
          // The handle is cleared only when no exception was thrown. If the last error is nonzero,
          // the exception leaves the handle set.
          m_SDHandle = IntPtr.Zero;
        } // if m_SDHandle != IntPtr.Zero.
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDDestroy.

    public void SDDecode() {

      // This uses the instance's handle without checking it, so it relies on SDCreate having
      // succeeded.
      try {
        // Decode the image sent thru property IMAGE_POINTER.
        if (Decode(m_SDHandle) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDDecode.

    public void SDComputeAGC() {

      try {
        if (ComputeAGC(m_SDHandle) == RESULT_OPER_FAIL) {
          LastDecodeResult(SDDecodeException.GetLastError());
        }
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // SDComputeAGC.

    // Enables all symbologies in SwiftDecoder.
    public void EnableSymbologyAll(bool Enable) {

      try {
        // Each SDSet throws on failure. An exception leaves the earlier symbologies changed and
        // the later ones at their previous values.
        int enableStatus = Enable == true ? (int)SwiftDecoderAssembly.GeneralValue.CONST_ENABLED : (int)SwiftDecoderAssembly.GeneralValue.CONST_DISABLED;
        SDSet(SymbologyConfigurator.SymbologyProperty.AztecEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.CodaBarEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.Code128Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.CodaBlockFEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.Code39Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.CodaBlockAEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.TriopticEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.DataMatrixEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.I25Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.MaxiCodeEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.PDF417Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.MicroPDF417Enable, enableStatus);
        if (Enable == true) {
          // Postal is enabled with 8 rather than CONST_ENABLED. Disabling uses CONST_DISABLED like
          // the others.
          SDSet(SymbologyConfigurator.SymbologyProperty.PostalEnable, 8);
        }
        else {
          SDSet(SymbologyConfigurator.SymbologyProperty.PostalEnable, enableStatus);
        }
        SDSet(SymbologyConfigurator.SymbologyProperty.QREnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.UPCEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.Code93Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.RSSEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.CompositeCodeEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.S252SSEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.S253SSEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.MSIPlesseyEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.PharmacodeEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.Code11Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.Matrix25Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.TelepenEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.NEC25Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.HK25Enable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.KoreaPostEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.OCREnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.VerLinearEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.VerPDFEnable, enableStatus);
        SDSet(SymbologyConfigurator.SymbologyProperty.VerPostalEnable, enableStatus);
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // EnableSymbologyAll.

    /// <summary>
    /// Throws SDDecodeException for any code other than ERR_INIT. ERR_INIT returns without
    /// throwing.
    /// </summary>
    internal static void LastDecodeResult(ResultCodes RC) {

      try {
        if (RC != ResultCodes.ERR_INIT) {
          throw new SDDecodeException(RC);
        } // if RC != ResultCodes.ERR_INIT.
      } // try.
      catch (System.Exception) {
        throw;
      } // catch.
    } // LastDecodeResult.

    /// <summary>
    /// Called by the library through m_ProgressCallback. It raises SDProgressEvent on every call.
    /// </summary>
    private void ProgressCallback(IntPtr Handle) {

      try {
        try {
          SDProgress = new SDProgressEventArgs(Handle);
          // Cancel further decoding once a result has been returned.
          if (m_SDResultCount >= 1) {
            // m_SDResultCount is reset at the end of every result callback, so this cancel request
            // is sent only while a result callback is still in progress.
            SDSet((UInt32)SwiftDecoderAssembly.ProgressProperty.PROP_PROGRESS_CANCEL, (int)SwiftDecoderAssembly.ProgressValue.PROGRESS_CANCEL);
          } // if m_SDResultCount >= 1.
        } // try.
        catch (System.Exception) {
          throw;
        } // catch.
      } // try.
      finally {
        // Raised even when the cancel request throws, carrying this call's progress arguments.
        OnSDProgressEvent(SDProgress);
      } // finally.
    } // ProgressCallback.

    /// <summary>
    /// Called by the library through m_ResultCallback. It reads the length, data and symbology of
    /// the current result and raises SDResultEvent.
    /// </summary>
    private void ResultCallback(IntPtr Handle) {
      Int32 CodeType = 0, Len = 0;
      byte[] Result;
      bool SymbolEx = false;

      // The count is raised before any read, so a progress callback arriving while this one runs
      // sees a pending result. The finally block sets it back to 0.
      m_SDResultCount++;
      try {
        try {
          SDGet(SwiftDecoderAssembly.PROP_RESULT_LENGTH, ref Len);
          // The buffer is sized from PROP_RESULT_LENGTH, so the length must be read before the
          // string. A length of 12 gives a 12-byte array, and a length of 0 gives an empty one.
          Result = new byte[Len];
          SDGet(SwiftDecoderAssembly.PROP_RESULT_STRING, ref Result);
          SDGet(SwiftDecoderAssembly.PROP_RESULT_SYMBOLOGY, ref CodeType);
          // When the basic symbology reads 0, CodeType is replaced by the extended value. SymbolEx
          // tells handlers which numbering CodeType follows.
          if (CodeType == 0) {
            //Use PROP_RESULT_SYMBOLOGY_EX for new Symbologies
            SDGet(SwiftDecoderAssembly.PROP_RESULT_SYMBOLOGY_EX, ref CodeType);
            SymbolEx = true;
          }

          SDResult = new SDResultEventArgs(Handle, CodeType, Len, Result, SymbolEx);
          OnSDResultEvent(SDResult);
        } // try.
        catch (System.Exception) {
          throw;
        } // catch.
      } // try.
      finally {
        // This runs even when a read above throws. No event is raised then, and the exception
        // continues out of the callback. The counter is reset either way.
        // Reset result counter.
        m_SDResultCount = 0;
      } // finally.
    } // ResultCallback.

    /// <summary>
    /// Called by the library through m_StatusCallback. It passes the library's status value through
    /// unchanged in SDStatusEvent.
    /// </summary>
    private void StatusCallback(IntPtr Handle, int Status) {

      try {
        try {
          SDStatus = new SDStatusEventArgs(Handle, Status);
        } // try.
        catch (System.Exception) {
          throw;
        } // catch.
      } // try.
      finally {
        OnSDStatusEvent(SDStatus);
      } // finally.
    } // StatusCallback.
  } // class SwiftDecoderAssembly.
} // namespace SwiftDecoder.
