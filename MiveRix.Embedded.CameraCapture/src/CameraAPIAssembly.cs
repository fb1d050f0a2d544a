using System;
using System.Runtime.InteropServices;
using System.Text;
namespace MiveRix.Embedded.CameraCapture {
	/// <summary>
	/// Wrapper around CameraAPI.dll
	/// </summary>
	public class CameraAPIAssembly {
        #region "Internal Definations"
        /// <summary>
        /// The library is located and loaded by the platform loader on the first call into any
        /// import.
        /// </summary>
        private const string DLL = "CameraAPI.dll";
        #endregion
        #region "API Constants"
        //camFlashmode.
        public enum CamFlashMode {
            camFlashOff,
            camFlashOn,
            camFlashAuto
        }
        public enum CamFocusMode {
            camFocusModeNone,
            camFocusModeOn,
            camFocusModeTrigger,
            camFocusModeFixed
        }
        /// <summary>
        /// The ordinal positions 0 to 3 go to the native side unchanged, as do those of the other
        /// plain enums here. Adding or reordering members changes what the native library receives.
        /// </summary>
        public enum CameraResolution {
            res320X240,
            res640X480,
            res800X600,
            res1600X1200
        }
        //CamPRoperty Flags.
        public enum CamPropertyFlag {
            /// <summary>
            /// These are separate bit values, 1 and 2.
            /// </summary>
            camAuto = 0x0001,
            camManual = 0x0002
        }
        public enum CamPropertyType {
            camBrightness,
            camContrast,
            camHue,
            camSaturation,
            camSharpness,
            camGamma,
            camColorEnable,
            camWhiteBalance,
            camBacklightCompensation,
            camPan,
            /// <summary>
            /// This is an alias with the same value as camPan (9). Members after it keep counting
            /// from 9, so camTilt is 10, and so on through camFlash at 16.
            /// </summary>
            camcontrols = camPan,
            camTilt,
            camRoll,
            camZoom,
            camExposure,
            camIris,
            camFocus,
            camFlash,
            /// <summary>
            /// The numbering jumps here, giving camFocusStep 209 up to camFlashEx 214. These
            /// numbers are passed to the native property calls as they stand, so existing members
            /// must not be reordered or renumbered.
            /// </summary>
            camFocusStep = 209,
            camFocusMax,
            camFocusMin,
            camFocusFixed,
            camFocusMode,
            camFlashEx
        }
        //RESULT CODES
        public enum CamResult {
            camResultSuccess = 0,
            camResultErrNotconnected,
            camResultErrDriver,
            camResultErrParameter,
            camResultErrUnsupported,
            camResultErrLoadExmfile,
            camResultErrProfile,
            camResultErrMemory,
            camResultErrNoimage,
            camResultErrNoresponse,
            camResultErrGeneralfault
        }
        public enum QualityLevelType {
            qualityLow,
            qualityMed,
            qualityHigh
        }
        public enum OverlayLoc {
            ol_upperleft,
            ol_uppercenter,
            ol_upperright,
            /// <summary>
            /// The value is row * 4 + column, with rows and columns counted from 0. For example,
            /// lowercenter is 2 * 4 + 1 = 9. The values 3 and 7 have no member.
            /// </summary>
            ol_centerleft = 4,
            ol_centercenter,
            ol_centerright,
            ol_lowerleft = 8,
            ol_lowercenter,
            ol_lowerright
        }
        public const int CAMFOCUS_FIXED_NEAR = 800;
        public const int CAMFOCUS_FIXED_MEDIUM = 500;
        public const int CAMFOCUS_FIXED_FAR = 100;
		#endregion
		#region "DLL Imports"
		// File: camapi.h
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camGetDllRevision", CharSet=CharSet.Unicode)]
		private static extern CamResult CamGetDllRevision([Out] StringBuilder Revision);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camGetCameraID", CharSet=CharSet.Unicode)]
		private static extern CamResult CamGetCameraID([In] IntPtr CamerID);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camInit", CharSet=CharSet.Unicode)]
		private static extern CamResult CamInit([In] IntPtr HWnd, [In] StringBuilder IniFile, [In] StringBuilder ProfileName);
		[DllImport(CameraAPIAssembly.DLL, EntryPoint = "camSetEventsWindow", CharSet = CharSet.Unicode)]
		private static extern CamResult CamSetEventsWindow([In] IntPtr HWnd);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camStartPreview", CharSet=CharSet.Unicode)]
		private static extern CamResult CamStartPreview();
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camSnapPicture", CharSet=CharSet.Unicode)]
		private static extern CamResult CamSnapPicture([In] StringBuilder FileName, [In] QualityLevelType QualLevel);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camSnapPictureWithText", CharSet=CharSet.Unicode)]
		private static extern CamResult CamSnapPictureWithText([In] StringBuilder FileName, [In] QualityLevelType QualLevel, [In] StringBuilder Caption, [In] uint Length, [In] uint Location, [In] uint Color, [In] IntPtr Font);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camStopPreview", CharSet=CharSet.Unicode)]
		private static extern CamResult CamStopPreview();
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camShutDown", CharSet=CharSet.Unicode)]
		private static extern CamResult CamShutDown();
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camGetPropertyRange", CharSet=CharSet.Unicode)]
		private static extern CamResult CamGetPropertyRange([In] CamPropertyType Property, [In] IntPtr Min, [In] IntPtr Max, [In] IntPtr Step, [In] IntPtr Default, [In] IntPtr CapsFlags);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camGetProperty", CharSet=CharSet.Unicode)]
		private static extern CamResult CamGetProperty([In] CamPropertyType Property, [In] IntPtr Value, [In] IntPtr Flags);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camSetProperty", CharSet=CharSet.Unicode)]
		private static extern CamResult CamSetProperty([In] CamPropertyType Property, [In] int Value, [In] int Flags);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camGetResolutionCount", CharSet=CharSet.Unicode)]
		private static extern CamResult CamGetResolutionCount([In] IntPtr Count);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camGetResolutionDimensions", CharSet=CharSet.Unicode)]
		private static extern CamResult CamGetResolutionDimensions([In] IntPtr Height, [In] IntPtr Width, [In] int Index);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camSetResolution", CharSet=CharSet.Unicode)]
		private static extern CamResult CamSetResolution([In] uint Index);
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camTriggerFocus", CharSet=CharSet.Unicode)]
		private static extern CamResult CamTriggerFocus();
		[DllImport(CameraAPIAssembly.DLL ,EntryPoint="camRegisterCallback", CharSet=CharSet.Unicode)]
		private static extern CamResult CamRegisterCallback([MarshalAs(UnmanagedType.FunctionPtr)] FrameProcessedDelegate FrameProcessPtr);
        [DllImport(CameraAPIAssembly.DLL, EntryPoint = "camRegisterMediaTypeCallback", CharSet = CharSet.Unicode)]
        private static extern CamResult CamRegisterMediaTypeCallback([MarshalAs(UnmanagedType.FunctionPtr)] MediaTypeSetDelegate MediaTypeSetPtr);
        #endregion
		public class CamResultException:System.Exception {
			//Internal Constructor
			internal CamResultException(){
			}
			internal CamResultException(string Message):	
				base(Message){
			}
			internal CamResultException(string Message, System.Exception InnerException):	
				base(Message, InnerException){
			}
			internal CamResultException(CamResult ResultCode):	
				base(CamResultToString(ResultCode)+" : RC="+ResultCode.ToString()){
			}
		}
		/// <summary>
		/// This is static, so it is shared by every instance and records the last native call made
		/// through any of them. It starts as camResultErrNoresponse until the first call completes.
		/// </summary>
		internal static CamResult m_ResultCode = CamResult.camResultErrNoresponse;
		public CamResult ResultCode{
			get{
				// The value is read from the shared static, so it may reflect a call made through
				// another instance.
				return m_ResultCode;
			}
		}
		/// <summary>
		/// Translates the CamResult Result Code to a text string
		/// </summary>
		/// <param name="ResultCode">Result Code</param>
		/// <returns>Text String describing the Reseult Code</returns>
		/// <remarks>
		/// </remarks>
		private static string CamResultToString(CamResult ResultCode){
            try {
                StringBuilder str = new StringBuilder();
                switch (ResultCode) {
                    case CamResult.camResultSuccess: {
                            str.Append("Success");
                        }
                        break;
                    case CamResult.camResultErrNotconnected: {
                            str.Append("Camera not initialized");
                        }
                        break;
                    case CamResult.camResultErrDriver: {
                            str.Append("Error communicating with camera");
                        }
                        break;
                    case CamResult.camResultErrParameter: {
                            str.Append("Function parameter(s) was invalid");
                        }
                        break;
                    case CamResult.camResultErrUnsupported: {
                            str.Append("Function is not supported");
                        }
                        break;
                    case CamResult.camResultErrLoadExmfile: {
                            str.Append("Error loading EXM file.");
                        }
                        break;
                    case CamResult.camResultErrProfile: {
                            str.Append("Error processing specified EXM section");
                        }
                        break;
                    case CamResult.camResultErrMemory: {
                            str.Append("Insufficient or invalid memory");
                        }
                        break;
                    case CamResult.camResultErrNoimage: {
                            str.Append("No valid image available");
                        }
                        break;
                    case CamResult.camResultErrNoresponse: {
                            str.Append("No response from engine");
                        }
                        break;
                    case CamResult.camResultErrGeneralfault: {
                            str.Append("General system error occurred");
                        }
                        break;
                }
                // A value with no matching case, such as an int the native side returns outside
                // the enum, leaves the builder empty. The message then reads " : RC=" followed by
                // the number.
                return str.ToString();
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Evalutes the last CamResult return value.
		/// </summary>
		/// <param name="RC">Result Code to evaluate.</param>
		/// <returns>Throws exception if result is an error.</returns>
		/// <remarks>
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		internal static void LastCamResult(CamResult RC){
            try {
                // The code is recorded before the throw, so ResultCode still shows the failing
                // value after the exception is caught.
                m_ResultCode = RC;
                if (RC != CamResult.camResultSuccess) {
                    throw new CamResultException(RC);
                }
            } catch (System.Exception) {
                throw;
            }
		}
        private void FrameProcessCallback(IntPtr pBuffer, int len, int height, int width, int stride) {
            // Only the native buffer pointer is stored; the pixel data is not copied. A new args
            // object is created for every frame and replaces the previous one in FrameProcess.
            FrameProcess = new FrameProcessEventArgs(pBuffer, len, height, width, stride);
            OnFrameProcessEvent(FrameProcess);
        }
        public class FrameProcessEventArgs { // Event class to pass back to application
            private readonly IntPtr m_Frame;
            private readonly int m_Length;
            private readonly int m_Height;
            private readonly int m_Width;
            private readonly int m_Stride;
            internal FrameProcessEventArgs(IntPtr Frame, int Len, int Height, int Width, int Stride) {
                m_Frame = Frame;
                m_Length = Len;
                m_Height = Height;
                m_Width = Width;
                m_Stride = Stride;
            }
            public IntPtr Frame { get { return m_Frame; } }
            public int Length { get { return m_Length; } }
            public int Height { get { return m_Height; } }
            public int Width { get { return m_Width; } }
            public int Stride { get { return m_Stride; } }
        }
        private delegate void FrameProcessedDelegate(IntPtr pBuffer, int len, int height, int width, int stride);
        public delegate void FrameProcessEventHandler(object sender, FrameProcessEventArgs e);
        private FrameProcessEventHandler m_FrameProcessHandler;
        private FrameProcessedDelegate m_FrameProcessedCallback;
        public event FrameProcessEventHandler FrameProcessEvent // Frame process event
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a handler from the combined delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_FrameProcessHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_FrameProcessHandler -= value;
            }
        }
        private FrameProcessEventArgs FrameProcess;
        protected virtual void OnFrameProcessEvent(FrameProcessEventArgs e) { // called to initiate Frame process event
            // With no subscribers, the frame is dropped silently.
            if (m_FrameProcessHandler != null) {
                m_FrameProcessHandler(this, e);
            }
        }

        //----- MediaType Set
        private void MediaTypeSetCallback(int height, int width, int size, int stride) {
            // The args object is replaced on every media type change. Note the native argument
            // order: height, width, size, stride.
            MediaTypeSet = new MediaTypeSetEventArgs(height, width, size, stride);
            OnMediaTypeSetEvent(MediaTypeSet);
        }
        public class MediaTypeSetEventArgs { // Event class to pass back to application
            private readonly int m_Height;
            private readonly int m_Width;
            private readonly int m_Stride;
            private readonly int m_Size;
            internal MediaTypeSetEventArgs(int Height, int Width, int Size, int Stride) {
                m_Height = Height;
                m_Width = Width;
                m_Stride = Stride;
                m_Size = Size;
            }
            public int Height { get { return m_Height; } }
            public int Width { get { return m_Width; } }
            public int Stride { get { return m_Stride; } }
            public int Size { get { return m_Size; } }
        }
        private delegate void MediaTypeSetDelegate(int height, int width, int size, int stride);
        public delegate void MediaTypeSetEventHandler(object sender, MediaTypeSetEventArgs e);
        private MediaTypeSetEventHandler m_MediaTypeSetHandler;
        private MediaTypeSetDelegate m_MediaTypeSetCallback;
        public event MediaTypeSetEventHandler MediaTypeSetEvent // Media type set event
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_MediaTypeSetHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_MediaTypeSetHandler -= value;
            }
        }
        private MediaTypeSetEventArgs MediaTypeSet;
        protected virtual void OnMediaTypeSetEvent(MediaTypeSetEventArgs e) { // called to initiate Media type set event
            if (m_MediaTypeSetHandler != null) {
                m_MediaTypeSetHandler(this, e);
            }
        }
		/// <summary>
		/// True while the preview is running.
		/// </summary>
		private bool m_PreviewMode;
		public bool InPreview{
			get{
				return m_PreviewMode;
			}
			// Setting this directly only changes the flag. It makes StartPreview or StopPreview
			// skip or repeat the native call, because both methods test this flag rather than the
			// device.
			set{
				m_PreviewMode = value;
			}
		}
		#region "Public Imager Fuctions"
		/// <summary>
		/// Starts the preview image.
		/// </summary>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the image reciptions
		/// started correctly.
		/// </remarks>
		public void StartPreview(){
            try {
                // The guard makes a repeated start a no-op. InPreview is set only after
                // LastCamResult returns, so a failed start throws first and leaves the flag false.
                if (!InPreview) {
                    LastCamResult(CamStartPreview());
                    InPreview = true;
                }
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Stops the preview image.
		/// </summary>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the image reciptions
		/// stopped correctly.
		/// </remarks>
		public void StopPreview(){
            try {
                // This mirrors StartPreview. When not in preview, the native stop is never called.
                // A failed stop throws before the flag is cleared, so InPreview stays true.
                if (InPreview) {
                    LastCamResult(CamStopPreview());
                    InPreview = false;
                }
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Takes a picture and saves it to the specified file
		/// </summary>
		/// <param name="FileName">Name of the file to save the picture to.</param>
		/// <param name="QualLevel">Quality level of the image be saved.</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the image was take and saved
		/// successfully.
		/// </remarks>
		/// <seealso cref="SnapPictureWithText"/>
		/// <seealso cref="QualityLevelType"/>
		/// <seealso cref="ResultCode"/>
		public void SnapPicture(StringBuilder FileName, [In] QualityLevelType QualLevel){
            try {
                LastCamResult(CamSnapPicture(FileName, QualLevel));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Takes a picture and saves it to the specified file
		/// </summary>
		/// <param name="FileName">Name of the file to save the picture to.</param>
		/// <param name="QualLevel">Quality level of the image be saved.</param>
		/// <param name="Font">Handle of the font used for the caption</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the image was take and saved
		/// successfully.
		/// </remarks>
		/// <seealso cref="SnapPicture"/>
		/// <seealso cref="QualityLevelType"/>
		/// <seealso cref="ResultCode"/>
		public void SnapPictureWithText(StringBuilder FileName, QualityLevelType QualLevel, StringBuilder Caption, uint Length, uint Location, uint Color, IntPtr Font){
            try {
                // Location and Color are passed to the native call unchanged. The overlay position
                // uses the OverlayLoc numbering.
                LastCamResult(CamSnapPictureWithText(FileName, QualLevel, Caption, Length, Location, Color, Font));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Shut down the camera system
		/// </summary>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success the camers system is shut down.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void ShutDown(){
            try {
                LastCamResult(CamShutDown());
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// This function is used by a Form object to initialize your 
		/// application. The window handle is the handle to your main  
		/// form and camera events will be sent to it automatically.
		/// </summary>
		/// <param name="HWnd">Handle to preview window/control.</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void SetEventsWindow(IntPtr HWnd){
            try {
                LastCamResult(CamSetEventsWindow(HWnd));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Used to get the version of the imager DLL.
		/// </summary>
		/// <param name="Revision">String that will contains version information.</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void GetDllRevision(StringBuilder Revision){
            try {
                LastCamResult(CamGetDllRevision(Revision));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Gets the Camera signature
		/// </summary>
		/// <param name="CamerID">Pointer to a int to recive Camera ID</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void GetCameraID(IntPtr CamerID){
            try {
                // CamerID must point to writable memory for an int.
                LastCamResult(CamGetCameraID(CamerID));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Gets the range of a camera setting
		/// </summary>
		/// <param name="Property">Camera setting to set/get</param>
		/// <param name="Min">Pointer to an int to receive the minimum value</param>
		/// <param name="Max">Pointer to an int to receive the maximum value</param>
		/// <param name="Step">Pointer to an int to receive the step size</param>
		/// <param name="Default">Pointer to an int to receive the default value</param>
		/// <param name="CapsFlags">Pointer to an int to receive the Caps Flags</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="CamPropertyType"/>
		/// <seealso cref="ResultCode"/>
		public void GetPropertyRange(CamPropertyType Property, [In] IntPtr Min, [In] IntPtr Max, [In] IntPtr Step, [In] IntPtr Default, [In] IntPtr CapsFlags){
            try {
                // All five pointers must reference writable memory for an int, valid until the
                // call returns.
                LastCamResult(CamGetPropertyRange(Property, Min, Max, Step, Default, CapsFlags));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Gets a camera setting
		/// </summary>
		/// <param name="Property">Camera setting to set/get</param>
		/// <param name="Value">Pointer to an int to receive the value</param>
		/// <param name="Flags">Pointer to an int to receive the flags</param>
		/// <seealso cref="CamPropertyType"/>
		/// <remarks>
		/// See the CamPRoperty enumerator for possible flag values,
		/// </remarks>
		public void GetProperty(CamPropertyType Property, IntPtr Value, IntPtr Flags){
            try {
                // Value and Flags must each point to writable memory for an int. Flags receives
                // values from CamPropertyFlag.
                LastCamResult(CamGetProperty(Property, Value, Flags));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Sets a camera setting
		/// </summary>
		/// <param name="Property">Camera setting to set/get</param>
		/// <param name="Value">Value to set</param>
		/// <param name="Flags">Flags to set</param>
		/// <seealso cref="CamPropertyType"/>
		public void SetProperty(CamPropertyType Property, int Value, int Flags){
            try {
                // Flags takes a CamPropertyFlag value cast to int, for example camManual, which is
                // 2.
                LastCamResult(CamSetProperty(Property, Value, Flags));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Returns the total count of supported resolutions
		/// </summary>
		/// <param name="Count">Pointer to an int to receive the count</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void GetResolutionCount(IntPtr Count){
            try {
                // Count must point to writable memory for an int, valid until the call returns.
                LastCamResult(CamGetResolutionCount(Count));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Returns the width and height of the resolution of a specified index(0 to n where n is total count -1).
		/// </summary>
		/// <param name="Height">Pointer to the height value</param>
		/// <param name="Width">Pointer to the width value</param>
		/// <param name="Index">Index of the resolution</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void GetResolutionDimensions(IntPtr Height, IntPtr Width, int Index){
            try {
                // Index runs from 0 to count - 1. For example, with a count of 4, the valid
                // indices are 0 to 3.
                LastCamResult(CamGetResolutionDimensions(Height, Width, Index));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Sets the current resolution to that of the one specified by the Index passed in
		/// </summary>
		/// <param name="Index">Index of the resolution(0 to n where n is total count -1).</param>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="GetResolutionCount"/>
		/// <seealso cref="ResultCode"/>
		public void SetResolution(uint Index){
            try {
                // Index uses the same 0-based range as GetResolutionDimensions.
                LastCamResult(CamSetResolution(Index));
            } catch (System.Exception) {
                throw;
            }
		}
		/// <summary>
		/// Fires the focus
		/// </summary>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the call succeeded.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public void TriggerFocus(){
            try {
                LastCamResult(CamTriggerFocus());
            } catch (System.Exception) {
                throw;
            }
		}
        /// <summary>
        /// Switches to trigger focus mode and fires the focus
        /// </summary>
        /// <remarks>
        /// The Result code can be read from the ResultCode property.
        /// If the return result is Success then the call succeeded.
        /// </remarks>
        /// <seealso cref="ResultCode"/>
        public void AutoFocus() {
            try { 
                // The focus mode is set to trigger, with the manual flag, before firing. If the
                // mode change fails, TriggerFocus is not reached.
                SetProperty(CamPropertyType.camFocusMode, (int)CamFocusMode.camFocusModeTrigger, (int)CamPropertyFlag.camManual);
                TriggerFocus();
            } catch (System.Exception) {
                throw;
            }
        }
		/// <summary>
		/// Initialize CameraAPI Assembly.
		/// </summary>
		/// <remarks>
		/// The Result code can be read from the ResultCode property.
		/// If the return result is Success then the camera was initialized.
		/// </remarks>
		/// <seealso cref="ResultCode"/>
		public CameraAPIAssembly(IntPtr HWnd, StringBuilder IniFile, StringBuilder ProfileName) {
            try {
                // The camera is initialised before any callback is registered. Each step is
                // checked, so if one step fails, the later registrations never run and the
                // constructor throws. The caller then gets no instance, so it cannot call Dispose
                // to shut the camera down.
                LastCamResult(CamInit(HWnd, IniFile, ProfileName));
                // The delegate is kept in a field, not passed as a temporary, because the native
                // library holds a function pointer to it after this call returns. If nothing
                // managed references the delegate, the garbage collector may collect it, and a
                // later callback would then go through a dangling pointer. The same applies to the
                // frame callback below.
                m_MediaTypeSetCallback = new MediaTypeSetDelegate(MediaTypeSetCallback);
                LastCamResult(CamRegisterMediaTypeCallback(m_MediaTypeSetCallback));
                m_FrameProcessedCallback = new FrameProcessedDelegate(FrameProcessCallback);
                LastCamResult(CamRegisterCallback(m_FrameProcessedCallback));
            } catch (System.Exception) {
                throw;
            }
        }
        #endregion
        #region "IDisposable Support"
        public void Dispose() {
            try {
                Dispose(true);
                // This runs only if Dispose(true) returned normally. After a throw, the finalizer
                // stays registered, but it calls Dispose(false).
                GC.SuppressFinalize(this);
            } catch (System.Exception) {
                throw;
            }
        }
        ~CameraAPIAssembly() {
            Dispose(false);
        }
        /// <summary>
        /// With Disposing false, as from the finalizer, no native call is made.
        /// </summary>
        protected virtual void Dispose(bool Disposing) {
            try {
                if (Disposing)
                {
                    // The order on disposal is: flash off, then stop preview, then shut down. The
                    // preview is stopped and the camera shut down even when flash off throws, as on
                    // a module without flash; the exception then reaches the caller.
                    try {
                        SetProperty(CamPropertyType.camFlashEx, (int)CamFlashMode.camFlashOff, (int)CamPropertyFlag.camManual);
                    } finally {
                        StopPreview();
                        ShutDown();
                    }
                }
            } catch (System.Exception) {
                throw;
            }
        }
        #endregion
    }
}
