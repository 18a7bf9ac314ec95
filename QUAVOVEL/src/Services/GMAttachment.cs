namespace QUAVOVEL.Services
{
/// <summary>
/// Represents form attachments.
/// </summary>
public class GMAttachment
{
	/// <summary>
	/// The attachment name.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// The attachment file name.
	/// </summary>
	public string FileName { get; set; }

	/// <summary>
	/// Gets or sets the attachment MIME type.
	/// </summary>
	/// <value>The MIME type.</value>
	public string MimeType { get; set; }

	/// <summary>
	/// The attachment data.
	/// </summary>
	public byte[] Data { get; set; }
}
}
