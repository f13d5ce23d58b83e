/*
 * Maps a truck type row's number, description and preferred ticket columns onto properties.
 */
using System.ComponentModel.DataAnnotations.Schema;
namespace MailSender_NetCore.Printing.IA6Models
{
	public class TruckType
	{
		[Column("TruckTypePrefTicket")] public string PrefTicket { get; set; }
		[Column("TruckTypeNumber")] public short Number { get; set; }
		[Column("TruckTypeDesc")] public string Description { get; set; }
	}
}
