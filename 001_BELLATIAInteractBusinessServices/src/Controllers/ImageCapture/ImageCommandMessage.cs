using System;
using System.Text;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// Command message sent to the image server
	/// </summary>
	[ComVisible(false)]
	public class ImageCommandMessage
	{
		#region Private Attributes
		/// <summary>
		/// Only as boring as the member variable that backs it up!
		/// </summary>
		private String m_command;

		/// <summary>
		/// internal collection of all parameters
		/// </summary>
		private StringCollection m_arguements;
		#endregion
		#region Public Properties
		/// <summary>
		/// command name, lower-cased with the first character upper-cased
		/// </summary>
		public String Command
		{
			get { return m_command; }
			set
			{
				// The value is lowercased, then the first letter is capitalized: "CONFIGURE"
				// becomes "Configure". Null throws here.
				m_command = value.ToLower();

				if(m_command.Length > 0)
				{
					// Cast to the first character, upper-case it, recast back to a string, replace it in the string
					m_command = m_command.Remove(0,1).Insert(0, Char.ToUpper(m_command[0]).ToString());
				}
			}
		}

		/// <summary>
		/// access to our arguements property
		/// </summary>
		public StringCollection Arguements
		{
			get { return m_arguements; }
			set { m_arguements = value; }
		}
		#endregion
		#region Constructors / Destructors
		public ImageCommandMessage()
		{
			Command = String.Empty;
			Arguements = new StringCollection();
		}
		/// <summary>
		/// string constructor 
		/// </summary>
		/// <remarks>
		/// format of command string must be command[,parameters[,...]] with one or
		/// more parameters, the number of which depends on the command
		/// </remarks>
		/// <param name="commandString"></param>
		public ImageCommandMessage(String commandString) : this()
		{
			// Only one split character for now ...
			Char[] commaCharArray = {','};
			
			// Turn it into argv
			String[] argv = commandString.Split(commaCharArray);

			// Hack ... risky, but works well enough with a controlled input
			Int32 parameterCount = 0;
			// The first field is the command and the rest are arguments in order, so argument
			// indexes are fixed by position.
			foreach(String parameter in argv)
			{
				parameterCount++;

				// first parameter is always the command
				if(parameterCount == 1)
				{
					// Assign the command via accessor (set case formatted)
					Command = parameter;
				}
				else
				{
					// Append the arguement to our string list as is
					Arguements.Add(parameter);
				}
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// The output joins the command and arguments with commas, the inverse of the string
		/// constructor unless an argument contains a comma.
		/// </summary>
		public override String ToString()
		{
			StringBuilder builder = new StringBuilder();
			String comma = ",";

			builder.Append(this.m_command);
			foreach(String arguement in m_arguements)
			{
				builder.Append(comma);
				builder.Append(arguement);
			}
			return builder.ToString();
		}
		#endregion
	}
}
