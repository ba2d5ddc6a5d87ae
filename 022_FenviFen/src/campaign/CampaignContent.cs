/*
 * A campaign content entry: a content type, an identifier, a value and a global-value flag.
 */
using System;

namespace FenviFen.campaign
{
    public interface CampaignContent
    {
        ContentType Type { get; }
        String Identifier { get; }
        bool ValueFromGlobal { get; }
        decimal Value { get; }
    }

}
