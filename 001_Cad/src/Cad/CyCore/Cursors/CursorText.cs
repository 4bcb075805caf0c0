/*
 * Shows the text a text tool will place: its current text, drawn in black at the pointer in a font
 * built from the tool's text properties, with the base cursor drawn on top.
 */
using System.Drawing;
using Cad.CyCore.Text;
using Cad.CyCore.Tools;
using Cad.CyMath;


namespace Cad.CyCore.Cursors {
  internal class CursorText : Cursor {
    public CursorText( Tool tool ) : base( tool ) {
    }

    public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point ) {
      TextProperties properties = ( TextProperties ) ( ( TextTool ) Tool ).Properties.GetTypedObject( typeof( TextProperties ), false );
      graphics.DrawString( properties.Text, properties.TextData.CreateFont(), Brushes.Black, viewMap.WCtoDC( point ) );
      base.Draw( graphics, viewMap, point );
    }
  }
}
