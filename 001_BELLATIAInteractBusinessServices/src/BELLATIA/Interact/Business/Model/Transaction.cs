namespace BELLATIA.Interact.Business.Model
{
	using System.Xml.Serialization;
	using System.Security.Permissions;
    using System.Runtime.InteropServices;

    using BELLATIA.Interact.Framework.Configuration;

	/// <summary>
	/// Represents a transaction for a given site and ticket number.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ITransaction))]
	public class Transaction : ITransaction
	{
        #region Properties

		/// <summary>
		/// The site value.
		/// </summary>
		private string m_site;

		/// <summary>
		/// Gets or sets the Site property for this Transaction.
		/// </summary>
		public string Site 
		{ 
			// Site may be null. When it is, StringBuilder starts empty and the file patterns begin
			// with "_".
			get{ return m_site;} 
			set{ m_site = value;} 
		} 		

		/// <summary>
		/// The ticket number.
		/// </summary>
		private int m_ticketNumber;

		/// <summary>
		/// Gets or sets the TicketNumber property for this Transaction.
		/// </summary>
        public int TicketNumber
		{ 
			// The ticket number is written into file name patterns in its default decimal form.
			get{ return m_ticketNumber;} 
			set{ m_ticketNumber = value;} 
		} 	
	
		/// <summary>
		/// The item number.
		/// </summary>
		private int m_itemNumber;

		/// <summary>
		/// Gets or sets the ItemNumber property for this Transaction.
		/// </summary>
        public int ItemNumber
		{ 
			// ItemNumber plays no part in the signature or picture file patterns.
			get{ return m_itemNumber;} 
			set{ m_itemNumber = value;} 
		} 	

        #endregion
        #region Constructors

		/// <summary>
		/// Constructs a Transaction object with default property values.
		/// </summary>
		public Transaction()
		{
		}
        #endregion
    }
}
