using System.IO;

namespace ADXAddIn8x8
{
	/// <summary>
	/// The callee is given the stream to write into.
	/// </summary>
	internal delegate void SaveDelegate( Stream stream );

	/// <summary>
	/// Used to send a status message to the GUI thread
	/// </summary>
	public delegate void StatusUpdateHandler( string msg );

	/// <summary>
	/// Event declaration for NI2 when an extension is selected or deselected
	/// </summary>
	/// <param name="extension">null if extension changed or deselected</param>
	public delegate void StartConversationDelegate2( Extension extension );

	/// <summary>
	/// Event declaration for NI2 when a conversation is requested
	/// </summary>
	/// <param name="userInitiated">used to determine whether or not to launch tooltip with debug information</param>
	public delegate void StartConversationDelegate( bool userInitiated );

	/// <summary>
	/// Raised when the chooser form is opened or closed
	/// </summary>
	public delegate void ShowExtensionFormDelegate( System.Windows.Forms.Form parentForm, ExtensionForm extensionForm );
}
