using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR
{
	/// <summary>Drawing share link endpoints on BusinessServer.</summary>
	public interface IBusinessServerDrawingShare
	{
		DrawingShare CreateDrawingShare(DrawingShare share);
		DrawingShare GetDrawingShare(Guid id);
		/// <summary>
		/// This is a separate read path for the recipient view, apart from owner reads.
		/// </summary>
		DrawingShare GetDrawingShareForViewer(Guid id);
		IList<DrawingShare> GetDrawingSharesByJobLogicalId(Guid jobLogicalId);
		/// <summary>
		/// Returns a Boolean result.
		/// </summary>
		bool RevokeDrawingShare(Guid id);
		void RecordDrawingShareView(Guid id);
		/// <summary>
		/// Sets a new expiry on the existing share.
		/// </summary>
		DrawingShare RenewDrawingShare(Guid id, DateTime expiresOn);

		// Annotation persistence — lets a shared recipient mark up the
		// drawing and have the markup follow the link.
		IList<DrawingShareAnnotation> GetDrawingShareAnnotations(Guid drawingShareId);
		/// <summary>
		/// Annotations belong to a share, so update and delete need both the share id and the
		/// annotation id.
		/// </summary>
		DrawingShareAnnotation CreateDrawingShareAnnotation(DrawingShareAnnotation annotation);
		bool DeleteDrawingShareAnnotation(Guid drawingShareId, Guid id);
		/// <summary>
		/// Replaces the kind, geometry and body of the given annotation.
		/// </summary>
		DrawingShareAnnotation UpdateDrawingShareAnnotation(Guid drawingShareId, Guid id, DrawingShareAnnotationKind kind, string geometry, string body);
	}
}
