/*
 * Holds the directory that PDF output is written to, as a plain string property with no validation
 * or defaulting.
 */
using BELLATIA.Common;
using BELLATIA.Common.Helpers;
using Dapper;
using System.Data.SqlClient;
using MailSender_NetCore.Printing.IA6Models;
using NLog;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;

namespace MailSender_NetCore.Printing
{
    public class PDFPrinterConfiguration
    {
        private String outputDirectory;
        public String OutputDirectory
        {
            get
            {
                return outputDirectory;
            }
            set
            {
                outputDirectory = value;
            }
        }
    }
}
