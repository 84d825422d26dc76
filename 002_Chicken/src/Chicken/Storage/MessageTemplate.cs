/*
 * Plain record of one message, with its read state and publication time.
 */
using System;

namespace Chicken.Storage
{
    public class MessageTemplate
    {
        public int Id;
        public string Title;
        public string Body;
        public bool IsUnread;
        public DateTime PublishedDate;
        public bool IsSingleCast;
    }
}
