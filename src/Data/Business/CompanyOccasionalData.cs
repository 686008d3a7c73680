/*
 * Holds a company's file directories, templates, website and customer message. The document
 * directory exists from construction. The PO template, DXF, MBS and Fastrack directories are
 * created on first read, so those getters never return null. Even after a setter stores null, the
 * next read creates a fresh node. The two generic dealer templates have no default and may be
 * null.
 */
using System;
namespace ALTENOR.Data.Business {
	[Serializable]
	public class CompanyOccasionalData: IIdentifiable {
		private Guid id;
		private Guid versionId;
		private FileNode documentDirectory = new FileNode("Company Document Directory", true);
		/// <summary>
		/// Left null until POTemplateDirectory is first read, which then creates the node.
		/// </summary>
		private FileNode poTemplateDirectory = null;
		private FileNode dxfExportDirectory = null;
		private FileNode mbsExportDirectory = null;
		private FileNode fastrackDirectory = null;
		/// <summary>
		/// Unlike the directories above, these templates are never created on demand.
		/// </summary>
		private FileNode genericDealerPurchaseOrderTemplate = null;
		private FileNode genericDealerApprovalDrawingTemplate = null;
		private string webSite = string.Empty;
		private string customerMessage = string.Empty;
		public Guid Id {
			get { return id; }
			set { id = value; }
		}
		public Guid VersionId {
			get { return versionId; }
			set { versionId = value; }
		}
		public FileNode DocumentDirectory {
			get { return documentDirectory; }
			set { documentDirectory = value; }
		}
		public FileNode POTemplateDirectory {
			get { 
				if (poTemplateDirectory == null)
					poTemplateDirectory = new FileNode("PO Templates", true);
				return poTemplateDirectory; 
			}
			set { poTemplateDirectory = value; }
		}
		public FileNode DxfExportDirectory {
			get {
				if (dxfExportDirectory == null)
					dxfExportDirectory = new FileNode("DXF Export", true);
				return dxfExportDirectory;
			}
			set {
				dxfExportDirectory = value;
			}
		}
		public FileNode MbsExportDirectory {
			get {
				if (mbsExportDirectory == null)
					mbsExportDirectory = new FileNode("MBS Export", true);
				return mbsExportDirectory;
			}
			set {
				mbsExportDirectory = value;
			}
		}
		public FileNode FastrackDirectory {
			get {
				if (fastrackDirectory == null)
					fastrackDirectory = new FileNode("Fastrack", true);
				return fastrackDirectory;
			}
			set {
				fastrackDirectory = value;
			}
		}
		public FileNode GenericDealerPurchaseOrderTemplate {
			get {
				return genericDealerPurchaseOrderTemplate;
			}
			set {
				genericDealerPurchaseOrderTemplate = value;
			}
		}
		public FileNode GenericDealerApprovalDrawingTemplate {
			get {
				return genericDealerApprovalDrawingTemplate;
			}
			set {
				genericDealerApprovalDrawingTemplate = value;
			}
		}
		public string WebSite {
			get { return webSite; }
			set { webSite = value; }
		}
		public string CustomerMessage {
			get { return customerMessage; }
			set { customerMessage = value; }
		}
	}
}
