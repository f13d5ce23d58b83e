/*
 * Maps a user row's number, login and name columns onto properties by attribute.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
	public class User
	{
		[Column("userNumber")] public string Number { get; set; }
		[Column("userLogin")] public string Login { get; set; }
		[Column("userName")] public string Name { get; set; }
	}
}
