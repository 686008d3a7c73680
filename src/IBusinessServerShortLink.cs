/*
 * Declares short-link calls that upsert a link by kind and target id, fetch links for several
 * targets, resolve a code and record a miss; the last two take the current UTC time as a
 * parameter.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR
{
	/// <summary>Short-link IPC on BusinessServer.</summary>
	public interface IBusinessServerShortLink
	{
		ShortLink UpsertShortLink(ShortLinkKind kind, Guid targetId, string host, string language, DateTime? expiresOn, Guid? createdByLogicalId);
		IList<ShortLink> GetShortLinks(ShortLinkKind kind, IList<Guid> targetIds);
		ShortLinkResolution ResolveShortLink(string code, string host, DateTime nowUtc);
		ShortLinkMissSummary RecordShortLinkMiss(string clientIp, string code, string host, DateTime nowUtc);
	}
}
