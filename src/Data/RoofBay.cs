/*
 * Models one roof bay of a building: its width, a roof cross-bracing flag, and a front and back
 * side-wall bay. Changes to its own values and any Modified from either side-wall bay are raised
 * as this bay's Modified event, and every setter is blocked once the bay is read-only. The owning
 * building links itself through Register and Unregister, and EffectiveWidth and IsInset need that
 * link. The bay can be written to and read from XML against its own schema, deep-copied through a
 * shared clone context, and copied into a writable new revision.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Globalization;
using System.ComponentModel;

using WW.Xml.Serialization;

using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   [XmlSchemaProvider("ProvideSchema")]
   public class RoofBay:
      IXmlSerializable,
      IDeserializationCallback,
      IIdentifiable,
      IGraphCloneable,
      IRevisionable
   {
      /// <summary>
      /// The [field: NonSerialized] target keeps listeners out of binary serialization, so a
      /// deserialized bay starts with no handlers.
      /// </summary>
      [field: NonSerialized]
      public event EventHandler Modified;
      [field: NonSerialized]
      public event EventHandler WidthChanged;

      #region XmlElement class

      /// <summary>
      /// Element names and serializers for the XML form; the two serializers are built once and
      /// shared by all instances.
      /// </summary>
      internal class XmlElement
      {
         public const string RoofBayType = "RoofBay";

         public const string Id = "Id";
         public const string Width = "Width";
         public const string RoofCrossBracingEnabled = "RoofCrossBracingEnabled";
         public const string FrontBay = "FrontBay";
         public const string BackBay = "BackBay";

         /// <summary>
         /// Both serializers handle SideWallBay but use different root element names, which lets
         /// ReadXml tell the front bay from the back bay by element name.
         /// </summary>
         public static readonly XmlSerializer FrontBaySerializer =
               XmlUtil.CreateSerializer( typeof( SideWallBay ), FrontBay, AltenorXml.Namespace );

         public static readonly XmlSerializer BackBaySerializer =
               XmlUtil.CreateSerializer( typeof( SideWallBay ), BackBay, AltenorXml.Namespace );
      }

      #endregion

      public RoofBay( double width )
      {
         // The bays must exist before SubscribeToEvents, which hooks their Modified events; the
         // width is stored directly, so construction raises no events.
         frontBay = new SideWallBay();
         backBay = new SideWallBay();
         SubscribeToEvents();
         this.width = width;
      }

      public RoofBay()
         : this( 0.0 )
      {
      }

      /// <summary>
      /// Copies values and side-wall bays from the template into a bay tied to the given building,
      /// without calling Register.
      /// </summary>
      public RoofBay( Building building, RoofBay template )
         : this()
      {
         this.building = building;

         if ( template != null )
         {
            width = template.Width;
            roofCrossBracingEnabled = template.roofCrossBracingEnabled;
            // The new bays are assigned straight to the fields rather than through the setters, so
            // the SubscribeToEvents call below is what hooks their Modified events.
            frontBay = new SideWallBay( template.FrontBay );
            backBay = new SideWallBay( template.BackBay );
         }
         else
         {
            frontBay = new SideWallBay( null );
            backBay = new SideWallBay( null );
         }

         SubscribeToEvents();
      }

      public Guid Id
      {
         get { return id; }
         set
         {
            AssertWritable();
            id = value;
         }
      }

      [XmlIgnore]
      public Building Building
      {
         get { return building; }
      }

      [PropertyQuantity( Quantity.Length )]
      public double Width
      {
         get { return width; }
         set
         {
            AssertWritable();
            // An exactly equal value returns early and raises nothing; otherwise Modified is
            // raised before WidthChanged.
            if ( width == value )
               return;
            width = value;
            OnModified();
            OnWidthChanged();
         }
      }

      [PropertyQuantity( Quantity.Length )]
      [Browsable( false )]
      [XmlIgnore]
      public double EffectiveWidth
      {
         // Asks the building for the width this bay takes, so it needs a building set by Register
         // or the template constructor; with none the access throws a NullReferenceException.
         get { return building.GetRoofBayWidth( this ); }
      }

      public bool RoofCrossBracingEnabled
      {
         get { return roofCrossBracingEnabled; }
         set
         {
            AssertWritable();
            // Modified is raised on every set, including when the value does not change.
            roofCrossBracingEnabled = value;
            OnModified();
         }
      }

      public SideWallBay FrontBay
      {
         get { return frontBay; }
         set
         {
            AssertWritable();
            // Moves the Modified subscription from the old bay to the new one; swapping the bay
            // itself raises no Modified.
            if ( frontBay != null )
               frontBay.Modified -= OnBayModified;
            frontBay = value;
            if ( frontBay != null )
               frontBay.Modified += OnBayModified;
         }
      }

      public SideWallBay BackBay
      {
         get { return backBay; }
         set
         {
            AssertWritable();
            if ( backBay != null )
               backBay.Modified -= OnBayModified;
            backBay = value;
            if ( backBay != null )
               backBay.Modified += OnBayModified;
         }
      }


      /// <summary>
      /// Determines if the bay is located in a building's inset or not.
      /// </summary>
      [XmlIgnore]
      public bool IsInset
      {
         get
         {
            // Bays in the first NrOfLeftInsetBays or the last NrOfRightInsetBays positions count
            // as inset. For example, with 10 bays, 2 left and 1 right: indices 0, 1 and 9 are
            // inset, since 9 >= 10 - 1.
            int index = building.RoofBays.IndexOf( this );
            return index < building.NrOfLeftInsetBays || index >= building.RoofBays.Count - building.NrOfRightInsetBays;
         }
      }

      /// <summary>
      /// Width is compared with a tolerance and the flag exactly, and each side-wall bay with its
      /// own value comparison; Id and Building are not compared.
      /// </summary>
      public static bool AreValuesEqual( RoofBay a, RoofBay b )
      {
         return
            Comparer.AreApproxEqual( a.Width, b.Width ) &&
            a.RoofCrossBracingEnabled == b.RoofCrossBracingEnabled &&
            SideWallBay.AreValuesEqual( a.FrontBay, b.FrontBay ) &&
            SideWallBay.AreValuesEqual( a.BackBay, b.BackBay );
      }

      protected virtual void OnModified()
      {
         if ( Modified != null )
            Modified( this, null );
      }

      protected virtual void OnWidthChanged()
      {
         if ( WidthChanged != null )
            WidthChanged( this, null );
      }

      protected void AssertWritable()
      {
         if ( isReadOnly )
            throw new NotSupportedException( "The object is readonly" );
      }

      /// <summary>
      /// Registers the bay with the building.
      /// </summary>
      /// <param name="building">The building the bay has been added to. It can be <c>null</c>.</param>
      /// <remarks>
      /// This method is called by the Building object and is not meant to be
      /// called by clients.
      /// </remarks>
      internal void Register( Building building )
      {
         // The building is stored before the side-wall bays register, so each bay is given the
         // building, this roof bay and its side.
         this.building = building;
         frontBay.Register( building, this, Side.Front );
         backBay.Register( building, this, Side.Back );
      }

      /// <summary>
      /// Unregisters the bay with the previous building.
      /// </summary>
      /// <param name="building">The building the bay has been removed from.</param>
      /// <remarks>
      /// This method is called by the Building object and is not meant to be
      /// called by clients.
      /// </remarks>
      internal void Unregister( Building building )
      {
         // The link is cleared first, and the building it is leaving is passed on to both
         // side-wall bays.
         this.building = null;
         frontBay.Unregister( this, building, Side.Front );
         backBay.Unregister( this, building, Side.Back );
      }

      private void UnsubscribeToEvents()
      {
         frontBay.Modified -= OnBayModified;
         backBay.Modified -= OnBayModified;
      }

      private void SubscribeToEvents()
      {
         frontBay.Modified += OnBayModified;
         backBay.Modified += OnBayModified;
      }

      private void OnBayModified( object sender, EventArgs e )
      {
         OnModified();
      }

      #region IXmlSerializable Members

      /// <summary>
      /// Builds the schema type named by XmlSchemaProvider. Guid and SideWallBay mappings are
      /// exported first so the Id and bay elements can refer to their types, then a sequence lists
      /// the five elements in the order WriteXml writes them.
      /// </summary>
      public static XmlQualifiedName ProvideSchema( XmlSchemaSet schemaSet )
      {
         XmlSchemas schemas = new XmlSchemas();
         XmlReflectionImporter xmlReflectionImporter = new XmlReflectionImporter( AltenorXml.Namespace );
         XmlSchemaExporter xmlSchemaExporter = new XmlSchemaExporter( schemas );

         XmlTypeMapping idTypeMapping = xmlReflectionImporter.ImportTypeMapping( typeof( Guid ) );
         xmlSchemaExporter.ExportTypeMapping( idTypeMapping );

         XmlTypeMapping bayTypeMapping = xmlReflectionImporter.ImportTypeMapping( typeof( SideWallBay ) );
         xmlSchemaExporter.ExportTypeMapping( bayTypeMapping );

         XmlSchema schema = XmlUtil.GetMdbSchema( schemas );

         var type = new XmlSchemaComplexType();
         type.Name = RoofBay.XmlElement.RoofBayType;
         schema.Items.Add( type );
         var sequence = new XmlSchemaSequence();
         type.Particle = sequence;

         sequence.Items.Add( XmlUtil.CreateSchemaElementForGuid( XmlElement.Id ) );
         sequence.Items.Add( XmlUtil.CreateSchemaElementForDouble( XmlElement.Width ) );
         sequence.Items.Add( XmlUtil.CreateSchemaElementForBool( XmlElement.RoofCrossBracingEnabled ) );
         sequence.Items.Add( XmlUtil.CreateSchemaElement( XmlElement.FrontBay, bayTypeMapping.XsdTypeName ) );
         sequence.Items.Add( XmlUtil.CreateSchemaElement( XmlElement.BackBay, bayTypeMapping.XsdTypeName ) );

         XmlUtil.AddSchemaDependencies( schemaSet, schemas, schema );

         return new XmlQualifiedName( type.Name, AltenorXml.Namespace );
      }

      public System.Xml.Schema.XmlSchema GetSchema()
      {
         // Returns null because the schema comes from ProvideSchema through XmlSchemaProvider.
         return null;
      }

      public void ReadXml( XmlReader reader )
      {
         // Detached first because the bay elements below replace the bay fields; SubscribeToEvents
         // at the end hooks whichever bays remain.
         UnsubscribeToEvents();

         // Read before ReadStartElement, which moves past the start tag; an empty element has no
         // end tag to consume.
         bool isEmpty = reader.IsEmptyElement;
         reader.ReadStartElement();

         // Children are matched by name in any order; a missing child leaves its field at its
         // current value and unknown elements are read and dropped.
         while ( reader.IsStartElement() )
         {
            switch ( reader.Name )
            {
               case XmlElement.Id:
                  id = new Guid( reader.ReadElementString() );
                  break;
               case XmlElement.Width:
                  // Invariant culture matches WriteXml, so "2.5" reads the same under any locale.
                  width = double.Parse( reader.ReadElementString(), CultureInfo.InvariantCulture );
                  break;
               case XmlElement.RoofCrossBracingEnabled:
                  // bool.Parse accepts the "True"/"False" text that WriteXml produces.
                  roofCrossBracingEnabled = bool.Parse( reader.ReadElementString() );
                  break;
               case XmlElement.FrontBay:
                  frontBay = (SideWallBay)XmlElement.FrontBaySerializer.Deserialize( reader );
                  break;
               case XmlElement.BackBay:
                  backBay = (SideWallBay)XmlElement.BackBaySerializer.Deserialize( reader );
                  break;
               default:
                  reader.ReadElementString(); // Ignore
                  break;
            }
         }

         if ( !isEmpty )
            reader.ReadEndElement();

         SubscribeToEvents();
      }

      public void WriteXml( XmlWriter writer )
      {
         // The order matches the sequence in ProvideSchema; the side-wall bays are written under
         // the FrontBay and BackBay element names held by their serializers.
         writer.WriteElementString( XmlElement.Id, id.ToString() );
         writer.WriteElementString( XmlElement.Width, width.ToString( CultureInfo.InvariantCulture ) );
         writer.WriteElementString( XmlElement.RoofCrossBracingEnabled, roofCrossBracingEnabled.ToString() );
         XmlElement.FrontBaySerializer.Serialize( writer, frontBay, XmlUtil.Namespaces );
         XmlElement.BackBaySerializer.Serialize( writer, backBay, XmlUtil.Namespaces );
      }

      #endregion

      #region IDeserializationCallback Members

      public void OnDeserialization( object sender )
      {
         // Binary deserialization runs no constructor, so the subscriptions to the side-wall bays
         // are rebuilt here.
         SubscribeToEvents();
      }

      #endregion

      #region IGraphCloneable Members

      public IGraphCloneable GraphClone( GraphCloneContext context )
      {
         // An object already cloned in this context returns its existing clone, so shared or
         // cyclic references stay shared in the copy.
         RoofBay clone = (RoofBay)context.GetClone( this );
         if ( clone == null )
         {
            clone = new RoofBay();
            // Registered before CopyFrom so that references back to this bay met while cloning the
            // side-wall bays resolve to this clone.
            context.RegisterClone( this, clone );
            clone.CopyFrom( this, context );
         }
         return clone;
      }

      private void CopyFrom( RoofBay from, GraphCloneContext context )
      {
         id = from.id;
         width = from.width;
         roofCrossBracingEnabled = from.roofCrossBracingEnabled;
         // Assigned through the setters so the clone's handlers move from the default bays made by
         // the constructor to the cloned ones; building is not copied and stays null.
         FrontBay = (SideWallBay)from.FrontBay.GraphClone( context );
         BackBay = (SideWallBay)from.BackBay.GraphClone( context );
         // Copied last because the setters above call AssertWritable and would throw if the clone
         // were already read-only.
         isReadOnly = from.isReadOnly;
      }

      #endregion

      #region IRevisionable Members

      public bool IsReadOnly
      {
         get { return isReadOnly; }
      }

      /// <summary>
      /// Returns the previous flag; when applyToChildren is set, both side-wall bays get the same
      /// flag.
      /// </summary>
      public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren )
      {
         bool prev = this.isReadOnly;
         this.isReadOnly = isReadOnly;
         if ( applyToChildren )
         {
            frontBay.SetIsReadOnly( isReadOnly, applyToChildren );
            backBay.SetIsReadOnly( isReadOnly, applyToChildren );
         }
         return prev;
      }

      public IRevisionable CreateNewRevision()
      {
         // A fresh context gives a full deep copy, keeping the same Id, and then the whole copy is
         // made writable.
         RoofBay newRevision = new RoofBay();
         newRevision.CopyFrom( this, new GraphCloneContext() );
         newRevision.SetIsReadOnly( false, true );
         return newRevision;
      }

      #endregion

      private Guid id;
      private Building building;
      private double width;
      private bool roofCrossBracingEnabled;
      private SideWallBay frontBay;
      private SideWallBay backBay;
      private bool isReadOnly;
   }
}
