using System;
using System.Runtime.Serialization;
using System.Resources;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Serialization;

namespace Cad.CyCore.Export
{
    /// <summary>
    /// Basisklasse für einen Artikel.
    /// </summary>
    [ClassVersion(BaseArticle.CurrentVersion)]
    [Serializable]
    public abstract class BaseArticle : ISerializable, ICloneable, ICopyable<BaseArticle>
    {
        /// <summary>
        /// Der Dateiname des 3D CAD-Modells ohne 3D CAD-Pfad
        /// </summary>
        protected string sceneObjectFile;
        /// <summary>
        /// Die Artikelnummer
        /// </summary>
        protected string articleNumber = string.Empty;
        /// <summary>
        /// Die Artikelbezeichnung
        /// </summary>
        protected string articleName;
        /// <summary>
        /// Der Preis
        /// </summary>
        protected double price;
        /// <summary>
        /// Die Artikeleinheit
        /// </summary>
        protected UnitType unitType;       //Stück kg  Meter
        /// <summary>
        /// Die Artikelmeneneinheit
        /// </summary>
        protected double unitAmount = 1;   //nur bei Stück = 1
        /// <summary>
        /// Weitere Informationen
        /// </summary>
        protected string info;
        /// <summary>
        /// Ist der Artikel rabattierbar
        /// </summary>
        protected bool discountable;
        /// <summary>
        /// Das Gewicht
        /// </summary>
        protected double weight;
        /// <summary>
        /// Die Liste der Pfade
        /// </summary>
        protected BaseList<string> paths;
        /// <summary>
        /// Die Beschreibung
        /// </summary>
        protected string description;
        /// <summary>
        /// Die Höhe
        /// </summary>
        protected double height;
        /// <summary>
        /// Die Breite
        /// </summary>
        protected double depth;
        /// <summary>
        /// Die Länge
        /// </summary>
        protected double length;
        /// <summary>
        /// Der Dateiname des Vorschaubildes ohne Pfad
        /// </summary>
        protected string imageFile;
        /// <summary>
        /// Die neuste Version.
        /// </summary>
        const int CurrentVersion = 5;

        /// <summary>
        /// Der Konstruktor zum Erzeugen aus einem stream.
        /// </summary>
        /// <param name="info">Info</param>
        /// <param name="context">Kontext</param>
        protected BaseArticle(SerializationInfo info, StreamingContext context)
        {
            // The keys must match those written in GetObjectData exactly, including
            // "ASrticleNumber" and "Width", which holds depth. Renaming one on either side breaks
            // reading existing streams.
            // Keys missing from the stream keep their initializers or defaults. A value present in
            // the stream that cannot be read is passed on.
            sceneObjectFile = info.Deserialize("sceneObjectFile", sceneObjectFile);
            articleNumber = info.Deserialize("ASrticleNumber", articleNumber);
            articleName = info.Deserialize("ArticleName", articleName);
            price = info.Deserialize("Price", price);
            unitType = info.Deserialize("UnitType", unitType);
            discountable = info.Deserialize("Discountable", discountable);
            this.info = info.Deserialize("Info", this.info);
            weight = info.Deserialize("Weight", weight);
            unitAmount = info.Deserialize("UnitAmount", unitAmount);
            // The as cast yields null when the stored value is not a BaseList<string>.
            paths = info.Deserialize<object>("Paths", new BaseList<string>()) as BaseList<string>;
            description = info.Deserialize("Description", description);
            height = info.Deserialize("Height", height);
            depth = info.Deserialize("Width", depth);
            length = info.Deserialize("Length", length);
            imageFile = info.Deserialize("imageFile", imageFile);
        }
        /// <summary>
        /// Der Kopierkonstruktor
        /// </summary>
        /// <param name="a">Der Artikel von dem die Werte kopiert werden sollen.</param>
        protected BaseArticle(BaseArticle a)
        {
            sceneObjectFile = a.sceneObjectFile;
            articleNumber = a.articleNumber;
            articleName = a.articleName;
            price = a.price;
            unitType = a.unitType;
            info = a.info;
            unitAmount = a.unitAmount;
            discountable = a.discountable;
            weight = a.weight;

            description = a.description;
            // Like CopyValuesTo, the copy constructor gives the new article its own list object,
            // so adding a path to one article does not add it to the other.
            paths = new BaseList<string>(a.paths);
            height = a.height;
            depth = a.depth;
            length = a.length;
            imageFile = a.imageFile;
        }
        /// <summary>
        /// Initializes a new instance of the BaseArticle class.
        /// </summary>
        protected BaseArticle()
        {
            paths = new BaseList<string>();
        }

        /// <summary>
        /// Die Artikelbezeichnung
        /// </summary>
        public string ArticleName
        {
            get { return articleName; }
            set { articleName = value; }
        }
        /// <summary>
        /// Die Artikelnummer
        /// </summary>
        public string ArticleNumber
        {
            get { return articleNumber; }
            set { articleNumber = value; }
        }
        /// <summary>
        /// Die Liste der Pfade.
        /// </summary>
        public BaseList<string> Paths
        {
            get { return paths; }
            set { paths = value; }
        }
        /// <summary>
        /// Der Dateiname des 3D CAD-Modells ohne 3D-Pfad
        /// </summary>
        public string SceneObjectFile
        {
            get { return sceneObjectFile; }
            set { sceneObjectFile = value; }
        }
        /// <summary>
        /// Der Preis
        /// </summary>
        public double Price
        {
            // A negative stored price reads as 0 here and in DisplayPrice, but the field keeps the
            // negative value, and it is serialized and copied as is. A price set to -5 reads as 0.
            get { if (price >= 0) return price; return 0; }
            set { price = value; }
        }
        /// <summary>
        /// Gets displayed price
        /// </summary>
        public string DisplayPrice
        {
            // "C" formats with the current culture's currency symbol and decimal places.
            get { if (price >= 0) return price.ToString("C"); return 0.ToString("C"); }
        }
        /// <summary>
        /// Die Artikeleinheit
        /// </summary>
        public UnitType UnitType
        {
            get { return unitType; }
            set { unitType = value; }
        }
        /// <summary>
        /// Die Artikelmeneneinheit
        /// </summary>
        public double UnitAmount
        {
            get { return unitAmount; }
            set { unitAmount = value; }
        }
        /// <summary>
        /// Die Artikelinformation
        /// </summary>
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
        /// <summary>
        /// Die Rabattierbarkeit des Artikels
        /// </summary>
        public bool Discountable
        {
            get { return discountable; }
            set { discountable = value; }
        }
        /// <summary>
        /// Das Gewicht
        /// </summary>
        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }
        /// <summary>
        /// Die Artikelbeschreibung
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        /// <summary>
        /// Die Höhe
        /// </summary>
        public virtual double Height
        {
            get { return height; }
            set { height = value; }
        }
        /// <summary>
        /// Die Breite
        /// </summary>
        public virtual double Depth
        {
            get { return depth; }
            set { depth = value; }
        }
        /// <summary>
        /// Die Länge
        /// </summary>
        public virtual double Length
        {
            get { return length; }
            set { length = value; }
        }
        /// <summary>
        /// Der Dateiname des Vorschaubildes ohne Pfad
        /// </summary>
        public string ImageFile
        {
            get { return imageFile; }
            set { imageFile = value; }
        }
        #region ISerializable Members
        /// <summary>
        /// Modell wird serialisiert.
        /// </summary>
        /// <param name="sInfo">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        public virtual void GetObjectData(SerializationInfo sInfo, StreamingContext context)
        {
            sInfo.AddValue("sceneObjectFile", sceneObjectFile);
            sInfo.AddValue("ASrticleNumber", articleNumber);
            sInfo.AddValue("ArticleName", articleName);
            sInfo.AddValue("Price", price);
            sInfo.AddValue("UnitType", unitType);
            sInfo.AddValue("Discountable", discountable);
            sInfo.AddValue("Info", info);

            // The version number is written along with the fields; the deserialization constructor
            // shown does not read it back.
            sInfo.AddValue("CurrentVersion", CurrentVersion);

            sInfo.AddValue("Weight", weight);
            sInfo.AddValue("UnitAmount", unitAmount);
            sInfo.AddValue("Paths", paths);

            sInfo.AddValue("Description", description);
            sInfo.AddValue("Height", height);
            sInfo.AddValue("Width", depth);
            sInfo.AddValue("Length", length);
            sInfo.AddValue("imageFile", imageFile);
        }
        #endregion
        #region ICloneable Members
        /// <summary>
        /// Clone Methode
        /// </summary>
        /// <returns>Clone</returns>
        public abstract object Clone();
        #endregion

        #region ICopyable
        /// <summary>
        /// Copies all values of this <see cref="BaseArticle"/> object to the specified <paramref name="destination"/> object.
        /// </summary>
        /// <param name="destination">Die Destination</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="destination"/> is null.</exception>
        public virtual void CopyValuesTo(BaseArticle destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");
            // Copying an article onto itself is skipped.
            if (destination == this)
                return;

            CopyMembersTo(destination);
        }
        private void CopyMembersTo(BaseArticle destination)
        {
            destination.sceneObjectFile = sceneObjectFile;
            destination.articleNumber = articleNumber;
            destination.articleName = articleName;
            destination.price = price;
            destination.unitType = unitType;
            destination.unitAmount = unitAmount;
            destination.info = info;
            destination.discountable = discountable;
            destination.weight = weight;
            // Like the copy constructor, the destination gets its own paths list.
            destination.paths = paths == null ? null : new BaseList<string>(paths);
            destination.description = description;
            destination.height = height;
            destination.depth = depth;
            destination.length = length;
            destination.imageFile = imageFile;
        }
        /// <summary>
        /// Copies all values from the specified <paramref name="source"/> object to this <see cref="BaseArticle"/> object.
        /// </summary>
        /// <param name="source">Die Source</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="source"/> is null.</exception>
        public virtual void CopyValuesFrom(BaseArticle source)
        {
            if (source == null)
                throw new BaseArgumentNullException("source");
            if (source == this)
                return;

            // Goes through the source's virtual CopyValuesTo, so an override on the source's type
            // decides which values are moved.
            source.CopyValuesTo(this);
        }
        #endregion
    }
}
