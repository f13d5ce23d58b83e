/*
 * Maps a zone row's description column onto a property.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
	public class Zone
	{
		[Column("ZoneDescription")] public string Description { get; set; }
	}
}
