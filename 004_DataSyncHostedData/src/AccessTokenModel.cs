/*
 * Carries a required access-token Guid and its issue time, which defaults to the moment the object
 * is constructed.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    public class AccessTokenModel
    {
        [Required]
        public Guid AccessToken { get; set; }
        [Required]
        public DateTimeOffset AccessTokenIssueDate { get; set; } = DateTimeOffset.Now;
    }
}
