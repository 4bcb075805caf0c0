/*
 * A clickable image button placed at a world position inside a 2D view map. The constructor
 * derives the button size and keeps a world-space hit polygon centred on the position, plus a
 * device-space top-left point for drawing. Draw repaints the first image, while DrawSelected
 * paints the second image once and stays in that state until DeSelect repaints the normal one.
 * ButtonClicked hands the button to its provider.
 */
using System;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore
{
    public class ViewMapButton
    {
        public Guid Guid { get; private set; }
        readonly IViewMapButtonProvider eventObject;
        readonly Vector3 position;
        readonly ViewMap2D viewMap2D;
        readonly System.Drawing.Image[] images;
        bool selected;
        readonly ButtonAction action;

        public ViewMapButton(IViewMapButtonProvider eventObject, Vector3 position, ViewMap2D viewMap2D, Poly2 buttonPoly, System.Drawing.Image[] images, Guid parentGuid, ButtonAction action, object data)
        {
            this.eventObject = eventObject;
            this.position = position;
            this.viewMap2D = viewMap2D;
            this.action = action;
            this.Data = data;

            // The parent's guid is reused, not a new one, so buttons share their parent's
            // identity.
            Guid = parentGuid;
            this.images = images;

            // With images, the size follows the first image at the current zoom: 0.5 world units
            // per pixel times 32 pixels gives 16. Without images, the size comes from buttonPoly's
            // bounding box, so buttonPoly must then be non-null.
            double width = images != null ? viewMap2D.GetDistancePerPixel() * images[0].Size.Width : buttonPoly.GetBBox().Width;
            double height = images != null ? viewMap2D.GetDistancePerPixel() * images[0].Size.Height : buttonPoly.GetBBox().Height;

            // World y grows upward, so the top-left corner is x minus half the width and y plus
            // half the height. A position of (100, 50) with a size of 16 gives (92, 58).
            DevicePos = viewMap2D.WCtoDC(new Vector3(position.x - width / 2, position.y + height / 2, position.z));
            // für alle Fälle wird ein Schnittpolygon erzeugt, unabhängig ob das Symbol gezeichnet wird oder nicht
            // dient zur Erkennung von Selektion
            this.Rect = (new Rect2(new Vector2(position.x - width / 2, position.y - height / 2), width, height)).CreatePolygon();
        }

        public void Draw(System.Drawing.Graphics g)
        {
            if (images == null)
            {
                return;
            }
            double width = viewMap2D.GetDistancePerPixel() * images[0].Size.Width;
            double height = viewMap2D.GetDistancePerPixel() * images[0].Size.Height;

            // This is recomputed on every draw because distance per pixel changes with zoom.
            DevicePos = viewMap2D.WCtoDC(new Vector3(position.x - width / 2, position.y + height / 2, position.z));
            g.DrawImage(images[0], DevicePos);
        }

        /// <summary>
        ///   Schnittpolygon, wird angelegt auch wenn das Icon für diesen Button nicht angezeigt wird</summary>
        public Poly2 Rect { get; private set; }

        public System.Drawing.Point DevicePos { get; set; }
        public object Data { get; private set;}
        public ButtonAction Action => action;

        ////-----------------
        //Met: Draws the object after the sible has been selected
        //------------------
        public void DrawSelected(System.Drawing.Graphics g)
        {
            // Without images, selected never becomes true, so DeSelect also does nothing. The
            // selected state needs a second image at index 1.
            if (selected || images == null)
            {
                return;
            }

            g.DrawImage(images[1], DevicePos);

            selected = true;
        }

        public void DeSelect(System.Drawing.Graphics g)
        {
            if (!selected)
            {
                return;
            }

            // The flag is cleared before redrawing so that a later DrawSelected paints again.
            selected = false;
            this.Draw(g);
        }

        public void ButtonClicked()
        {
            eventObject.ViewMapButtonPressed(this);
        }
    }
}
