using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Configuration;

using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;

using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Hatchures;

namespace Brivelin.CyCore.V2D
{
	/// <summary>Представляет полигон или контур.</summary>
	[Serializable]
	[ClassVersionAttribute( V2DPolygon.classVersion )]
	public class V2DPolygon : V2DObject
	{
		///<summary>Полигон, входящий в данный виртуальный объект.</summary>
		protected Poly2Ex poly;

		///<summary>Свойства заполнения, входящих в данный виртуальный объект.</summary>
		protected HatchFillProperties fillProperties;

		///<summary>Свойства отрезков и дуг, входящих в данный виртуальный объект.</summary>
		protected LineProperties lineProperties;

		private const int classVersion = 12;

		///<summary>Создаёт новый объект полигона.</summary>
		///<param name="poly">Копия значения, которое будет присвоено полигону данного виртуального объекта.</param>
		///<param name="fillProperties">Копия значения, которое будет присвоено свойствам заполнения, входящих в данный виртуальный объект.</param>
		///<param name="lineProperties">Копия значения, которое будет присвоено свойствам отрезков и дуг, входящих в данный виртуальный объект.</param>
		///<param name="behaviorFlags">Флаги, настраивающие поведение виртуального объекта.</param>
		public V2DPolygon( Poly2 poly, HatchFillProperties fillProperties, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags )
			: base( behaviorFlags )
		{
			this.poly = new Poly2Ex( poly );
			this.fillProperties = fillProperties;
			this.lineProperties = lineProperties;
		}

		///<summary>Создаёт новый объект полигона.</summary>
		///<param name="poly">Полигон, который станет полигоном данного виртуального объекта.</param>
		///<param name="fillProperties">Свойства заполнения, которые станут свойствами заполнения, входящих в данный виртуальный объект.</param>
		///<param name="lineProperties">Свойства отрезков и дуг, которые станут свойствами отрезков и дуг, входящих в данный виртуальный объект.</param>
		///<param name="behaviorFlags">Флаги, настраивающие поведение виртуального объекта.</param>
		public V2DPolygon( Poly2Ex poly, HatchFillProperties fillProperties, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags )
			: base( behaviorFlags )
		{
			this.poly = poly;
			this.fillProperties = fillProperties;
			this.lineProperties = lineProperties;
		}

		///<summary>Создаёт новый объект полигона.</summary>
		///<param name="poly">Полигон, который станет полигоном данного виртуального объекта.</param>
		///<param name="fillProperties">Свойства заполнения, которые станут свойствами заполнения, входящих в данный виртуальный объект.</param>
		///<param name="lineProperties">Свойства отрезков и дуг, которые станут свойствами отрезков и дуг, входящих в данный виртуальный объект.</param>
		///<param name="behaviorFlags">Флаги, настраивающие поведение виртуального объекта.</param>
		///<param name="priority">Приоритет отрисовки виртуального объекта.</param>
		public V2DPolygon( Poly2Ex poly, HatchFillProperties fillProperties, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags, int priority )
			: base( behaviorFlags, priority )
		{
			this.poly = poly;
			this.fillProperties = fillProperties;
			this.lineProperties = lineProperties;
		}

		///<summary>Создаёт полную копию объекта.</summary>
		///<param name="source">Этот объект будет скопирован в текущий.</param>
		public V2DPolygon( V2DPolygon source )
			: base( source )
		{
			this.poly = new Poly2Ex( source.poly );
			this.fillProperties = source.fillProperties;
			this.lineProperties = source.lineProperties;
		}

		///<summary>Создает новый объект из потока.</summary>
		///<param name="info">Поток, в котором закодированные данные об объекте.</param>
		///<param name="context">Канал передачи данных.</param>
		protected V2DPolygon( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// Read before the fill block; a missing "Poly" entry throws out of the constructor
			// rather than being defaulted.
			this.poly = ( Poly2Ex )info.GetValue( "Poly", typeof( Poly2Ex ) );

			try
			{
				SerializationInfoEnumerator enumerator = info.GetEnumerator();
				while( enumerator.MoveNext() )
				{
					// Fill properties may have been stored either as plain FillProperties or as
					// HatchFillProperties, so the stored type decides how the entry is read; plain
					// ones are wrapped in a new HatchFillProperties.
					if( enumerator.Name == "FillProperties" )
					{
						if( enumerator.ObjectType == typeof( FillProperties ) )
						{
							this.fillProperties = new HatchFillProperties( info.GetValue( "FillProperties",
								typeof( FillProperties ) ) as FillProperties );
						}
						else
						{
							this.fillProperties = info.GetValue( "FillProperties",
								typeof( HatchFillProperties ) ) as HatchFillProperties;
						}

						// Only the first "FillProperties" entry is used. If none exists,
						// fillProperties stays null; only an exception falls back to default
						// properties.
						break;
					}
				}
			}
			catch( Exception )
			{
				// Any failure while reading the fill entry leaves the object with default fill
				// properties instead of aborting deserialization.
				this.fillProperties = new HatchFillProperties();
			}

			// Read after the fill block, so a failure here still aborts deserialization even
			// though fill errors are tolerated.
			this.lineProperties = ( LineProperties )info.GetValue( "LineProperties", typeof( LineProperties ) );
		}

		///<summary>Ограничивает габаритный размер.</summary>
		///<param name="minVal">Минимальное значение компоненты габаритного размера.</param>
		///<param name="maxVal">Максимальное значение компоненты габаритного размера.</param>
		public override void ClipBounds( double minVal, double maxVal )
		{
			foreach( Poly2 contour in this.poly.Contours )
			{
				foreach( Vector2 point in contour.Points )
				{
					point.Clamp( minVal, maxVal );
				}
			}
		}

		///<summary>Определяет габаритный размер объекта.</summary>
		///<param name="viewMan">Вид документа.</param>
		///<param name="viewMap">Система координат вида.</param>
		///<returns>Габаритный размер объекта.</returns>
		public override V2DBoundingBox GetBoundingBox( ViewMan2D viewMan, ViewMap2D viewMap )
		{
			return new V2DBoundingBox( this.poly.GetBBox() );
		}

		///<summary>Определяет габаритный размер объекта в виде прямоугольника для перерисовки объекта.</summary>
		///<param name="viewMan">Вид документа.</param>
		///<param name="viewMap">Система координат вида.</param>
		///<returns>Габаритный размер объекта.</returns>
		public override V2DBoundingBox GetDrawingRect( ViewMan2D viewMan, ViewMap2D viewMap )
		{
			// The rectangle is cached and reused until it is cleared; Transform clears it, so any
			// other code that moves points must also reset lastDrawingRect.
			if( null == this.lastDrawingRect )
			{
				this.lastDrawingRect = this.GetBoundingBox( viewMan, viewMap );
				try
				{
					// Without a view a scale of 50 is assumed. For example, a line width of 2 at
					// scale 50 inflates the box by 50 * 2 / 1000 = 0.1 on each side.
					double scale = ( null != viewMan )
						? viewMan.Scale
						: 50.0;
					this.lastDrawingRect.Inflate( scale * this.lineProperties.Width / 1000.0 );
				}
				catch
				{
					// If the line width cannot be read, the cached rectangle collapses to a zero
					// box at the origin, and that value stays cached.
					this.lastDrawingRect.min.CopyValuesFrom( Vector2.zeroVector );
					this.lastDrawingRect.max.CopyValuesFrom( Vector2.zeroVector );
				}
			}
			return this.lastDrawingRect;
		}

		///<summary>Возвращает список линий, которые представляют данный объект.</summary>
		///<returns>Список линий или null, если объект не отображается.</returns>
		public override Line2List GetLines()
		{
			if( this.Visible || this.DrawSelectedOnly )
			{
				Line2List lines = new Line2List();
				foreach( Poly2 contour in this.poly.Contours )
				{
					// Starting at 1 pairs each point with its predecessor; a contour with fewer
					// than two points adds no segment here.
					for( int i = 1; i < contour.PointCount; i++ )
					{
						lines.Add( new Line2( contour.Points[i - 1], contour.Points[i] ) );
					}
					if( contour.Closed )
					{
						// The closing segment is added even when the last point equals the first,
						// so it may have zero length.
						lines.Add( new Line2( contour.Points[contour.PointCount - 1], contour.Points[0] ) );
					}
				}
				return lines;
			}
			return null;
		}

		///<summary>Восстанавливает 3D объект по данному 2D объекту.</summary>
		///<param name="viewMan2D">Вид документа.</param>
		///<returns>Восстановленный 3D объект или null.</returns>
		public override BaseObject CreateBaseObject( ViewMan2D viewMan2D )
		{
			if( null == viewMan2D )
			{
				throw new BaseArgumentNullException( "viewMan2D" );
			}
			if( null == viewMan2D.ViewManDoc )
			{
				throw new BaseNullReferenceException( "viewMan2D.ViewManDoc" );
			}
			BaseObject baseObject = null;
			try
			{
				// свойства заполнения
				Filled2DProperties fillProperties
					= new Filled2DProperties( typeof( BasePoly ), 0, Filled2DType.Poly,
						this.lineProperties, this.fillProperties );

				// полигон
				if( ( null == this.poly ) || ( null == this.poly.Contours ) )
				{
					return null;
				}

				// 3D линия
				if( this.poly.Contours.Count == 1 )
				{
					Poly2 contour = this.poly.Contours[0];
					// These clean-ups change the stored contour in place, not a copy, so building
					// the 3D object also alters this 2D object's points.
					contour.Points.RemoveDuplicates();
					contour.Points.RemoveColinearPoints( contour.Closed );
					// After clean-up, two points become a 3D line and more than two a 3D polygon;
					// with fewer than two points nothing is created and null is returned.
					if( ( contour.Points.Count == 2 ) )
					{
						Line2DProperties lineProperties3D
							= new Line2DProperties( typeof( BaseLine ), 0, fillProperties.LineProps );

						baseObject
							= new BaseLine(
								viewMan2D.ViewManDoc, true,
								viewMan2D.ViewManCtoWC( contour.Points[0] ), viewMan2D.ViewManCtoWC( contour.Points[1] ),
								lineProperties3D, false );
					}
					else if( contour.Points.Count > 2 )
					{
						// 3D контур
						Poly3 poly3 = new Poly3( contour );
						// Duplicates are removed again after the conversion to 3D.
						poly3.RemoveDuplicates();

						baseObject = new BasePoly( viewMan2D.ViewManDoc, true, viewMan2D.ViewManCtoWC( poly3 ),
							fillProperties, false, false );
					}
				}
				// 3D полигон
				else if( this.poly.Contours.Count > 1 )
				{
					// полигон
					Poly3Ex poly3Ex = new Poly3Ex();
					foreach( Poly2 contour in this.poly.Contours )
					{
						// Null contours are skipped, so the multi-contour result may hold fewer
						// contours than the source, and none at all yields null.
						if( ( null != contour ) && ( null != contour.Points ) )
						{
							Poly3 poly3 = new Poly3( contour );
							poly3.RemoveDuplicates();
							poly3Ex.Contours.Add( viewMan2D.ViewManCtoWC( poly3 ) );
						}
					}

					if( poly3Ex.Contours.Count > 0 )
					{
						baseObject
							= new BasePolyEx( viewMan2D.ViewManDoc, true, poly3Ex, fillProperties, false, false );
					}
				}
			}
			catch( Exception e )
			{
				// Errors are logged and turned into a null result, so callers must handle null as
				// well as exceptions.
				Logging.Log( this, "CreateBaseObject", e, LoggingType.Edit );
				baseObject = null;
			}
			return baseObject;
		}

		///<summary>Рисует видимую часть объекта.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="graphics">Графическая плоскость.</param>
		///<param name="drawingFlags">Флаги, определяющие режим отрисовки объекта.</param>
		public override void Draw( ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags )
		{
			if( this.Visible )
			{
				// Objects marked to draw only when selected are still drawn here when they also
				// draw only when highlighted and their owner is highlighted.
				if( ( !this.DrawSelectedOnly ) || ( this.DrawHighlightedOnly && ( null != this.owner ) && this.owner.IsHighlighted ) )
				{
					// Highlight-only objects are skipped while the owner is not highlighted.
					if( this.DrawHighlightedOnly && ( null != this.owner ) && !this.owner.IsHighlighted )
					{
						return;
					}

					try
					{
						Color fillColor = this.fillProperties.DrawFillColor;
						Color lineColor = this.lineProperties.LineColor;
						if( Brivelin.CyUtil.FlagSet.AllFlagsSet( drawingFlags, V2DObjectDrawingFlags.Highlighted ) )
						{
							fillColor = DrawUtil.HighlightColor;
							lineColor = DrawUtil.HighlightColor;
						}
						// Checked after the highlight flag, so when both flags are set the pale
						// colors win. The pale colors come from the base fill color, not
						// DrawFillColor.
						if( Brivelin.CyUtil.FlagSet.AllFlagsSet( drawingFlags, V2DObjectDrawingFlags.Pale ) )
						{
							fillColor = DrawUtil.PaleColorFrom( this.fillProperties.FillColor );
							lineColor = DrawUtil.PaleColorFrom( this.lineProperties.LineColor );
						}

						this.Draw( viewMap, graphics, fillColor, lineColor );
					}
					catch( Exception e )
					{
						// Drawing errors are swallowed, so one bad object does not stop the view
						// from painting; they are logged only at the temporary logging level.
						if( GlobalConfig.LoggingLevel == LoggingLevelType.Temporary )
						{
							Logging.Log( this, e );
						}
					}
				}
			}
		}

		///<summary>Рисует выделенный объект.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="graphics">Графическая плоскость.</param>
		public override void DrawSelected( ViewMap2D viewMap, Graphics graphics )
		{
			if( this.Visible || this.DrawSelectedOnly )
			{
				try
				{
					Color fillColor = this.fillProperties.FillColor;
					Color lineColor = this.lineProperties.LineColor;

					// Состояние "отрисовать всегда нормально" для потомка устанавливается тогда,
					// когда для данного объекта нужно отрисовать обычный вид объекта,
					// даже при условии, что объект выделен.
					if( !this.DrawAlwaysNormal )
					{
						// Without a fill style the selection color fills the shape; otherwise the
						// separate fill selection color is used so the hatching stays
						// distinguishable.
						if( this.fillProperties.FillStyle == FillStyle.None )
						{
							fillColor = Application.Settings.Selection.SelectionColor;
						}
						else
						{
							fillColor = Application.Settings.Selection.DrawSelectionColor;
						}
						lineColor = Application.Settings.Selection.SelectionColor;
					}

					// The flag is raised only for the duration of this draw and always cleared in
					// finally, even if drawing throws.
					this.drawSelected = true;
					Draw( viewMap, graphics, fillColor, lineColor );
				}
				catch( Exception e )
				{
					if( GlobalConfig.LoggingLevel == LoggingLevelType.Temporary )
					{
						Logging.Log( this, e );
					}
				}
				finally
				{
					this.drawSelected = false;
				}
			}
		}

		///<summary>Вычисляет, можно выделить данный объект привязкой к точке.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="point">Координаты точки привязки.</param>
		///<param name="snapPoint">Координаты в которые помещаются координаты объекта выделения.</param>
		///<param name="distance">Расстояние, на котором возможно выделение.</param>
		///<returns>true - выделить возможно, false - выделить невозможно.</returns>
		public override bool SnapToPoint( ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance )
		{
			bool found = false;
			double minDistance = 0.0;
			Vector2 minPoint = null;
			foreach( Poly2 contour in this.poly.Contours )
			{
				foreach( Vector2 contourPoint in contour.Points )
				{
					double tmpDistance = point.GetDistanceTo( contourPoint );
					// The bound is inclusive: a vertex exactly at the given distance still snaps.
					if( distance >= tmpDistance )
					{
						if( !found )
						{
							minDistance = tmpDistance;
							minPoint = contourPoint;
							found = true;
						}
						else if( tmpDistance < minDistance )
						{
							minDistance = tmpDistance;
							minPoint = contourPoint;
						}
					}
				}
			}
			if( found )
			{
				if( null != snapPoint )
				{
					// The snap point gets the vertex coordinates copied into it, so the caller's
					// vector is updated rather than replaced.
					snapPoint.CopyValuesFrom( minPoint );
				}
				return true;
			}
			return false;
		}

		///<summary>Вычисляет, можно выделить данный объект приведением его к линии.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="point">Координаты точки привязки.</param>
		///<param name="snapLine">Линия с которой связан данный объект выделения.</param>
		///<param name="snapPoint">Координаты в которые помещаются координаты объекта выделения.</param>
		///<param name="distance">Расстояние, на котором возможно выделение.</param>
		///<returns>true - выделить возможно, false - выделить невозможно.</returns>
		public override bool SnapToLine( ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance )
		{
			bool found = false;
			double minDistance = 0.0;
			Vector2 minPoint = null;
			Line2 minLine = null;
			foreach( Poly2 contour in this.poly.Contours )
			{
				for( int i = 1; i < contour.PointCount; i++ )
				{
					Line2 lineSegment = new Line2( contour.Points[i - 1], contour.Points[i] );
					// The Segment_ is too small to bother about.
					if( lineSegment.Length < 1e-05 )
					{
						continue;
					}

					Vector2 perp = lineSegment.PerpendicularPoint( point );

					// Only feet that fall within the segment count; points beyond the ends snap to
					// nothing here, and vertex snapping covers them.
					if( lineSegment.OnLineSegment( perp ) )
					{
						double tmpDistance = point.GetDistanceTo( perp );
						if( distance >= tmpDistance )
						{
							if( !found )
							{
								minDistance = tmpDistance;
								minPoint = perp;
								minLine = lineSegment;
								found = true;
							}
							else if( minDistance > tmpDistance )
							{
								minDistance = tmpDistance;
								minPoint = perp;
								minLine = lineSegment;
							}
						}
					}
				}
				// последний отрезок полигона
				if( contour.Closed && !Vector2.NearEqual( contour.Points[contour.PointCount - 1], contour.Points[0] ) )
				{
					Line2 ending = new Line2( contour.Points[contour.PointCount - 1], contour.Points[0] );
					Vector2 perp = ending.PerpendicularPoint( point );
					if( ending.OnLineSegment( perp ) )
					{
						double tmpDistance = point.GetDistanceTo( perp );
						if( distance >= tmpDistance )
						{
							if( !found )
							{
								minDistance = tmpDistance;
								minPoint = perp;
								minLine = ending;
								found = true;
							}
							else if( minDistance > tmpDistance )
							{
								minDistance = tmpDistance;
								minPoint = perp;
								minLine = ending;
							}
						}
					}
				}
			}
			if( found )
			{
				if( null != snapPoint )
				{
					snapPoint.CopyValuesFrom( minPoint );
				}
				if( null != snapLine )
				{
					// The nearest segment is copied into the caller's line.
					minLine.CopyValuesTo( snapLine );
				}
				return true;
			}
			return false;
		}

		///<summary>Возвращает признак попадания данного объекта точкой привязки.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="point">Координаты точки привязки.</param>
		///<param name="distance">Расстояние, на котором выделение возможно.</param>
		///<returns>true - объект попал точкой привязки, false - объект не попал точкой привязки.</returns>
		public override bool SelectByPoint( ViewMap2D viewMap, Vector2 point, ref double distance )
		{
			Line2 snapLine = new Line2();
			Vector2 snapPoint = new Vector2();

			// The given distance serves only as the search bound; on a hit it is overwritten with
			// the actual distance to the nearest edge.
			double tmpDistance = distance;
			if( this.SnapToLine( viewMap, point, snapLine, snapPoint, tmpDistance ) )
			{
				distance = point.GetDistanceTo( snapPoint );
				return true;
			}

			return false;
		}

		///<summary>Возвращает признак попадания данного объекта прямоугольником.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="rect">Координаты прямоугольника.</param>
		///<param name="distance">Степень попадания: 0.0 - полностью не попал, 1.0 - полностью попал, 0.0 > distance > 1.0 - объект частично попал в прямоугольник.</param>
		///<returns>true - объект попал прямоугольником, false - объект не попал прямоугольником.</returns>
		public override bool SelectByRect( ViewMap2D viewMap, BBox2 rect, ref double distance )
		{
			// Rectangle selection never matches this object.
			return false;
		}

		///<summary>Создает копию объекта.</summary>
		///<returns>Копия объекта.</returns>
		public override object Clone()
		{
			return new V2DPolygon( this );
		}

		///<summary>Трансформирует объект.</summary>
		///<param name="matrix">Матрица трансформации.</param>
		public override void Transform( Matrix4 matrix )
		{
			this.poly.Transform( matrix );
			// Cleared so the cached drawing rectangle is rebuilt for the new position.
			this.lastDrawingRect = null;
		}

		///<summary>Кодирует данные об объекте в поток.</summary>
		///<param name="info">Поток для кодирования данных об объекте.</param>
		///<param name="context">Канал передачи данных.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			info.AddValue( "Poly", this.poly );
			// The key names must match the ones read by the deserializing constructor.
			info.AddValue( "FillProperties", this.fillProperties );
			info.AddValue( "LineProperties", this.lineProperties );
		}

		///<summary>Свойства отрезков и дуг, входящих в данный виртуальный объект.</summary>
		public override LineProperties LineProps
		{
			get { return this.lineProperties; }
			set { this.lineProperties = value; }
		}

		///<summary>Свойства заполнения.</summary>
		public override HatchFillProperties FillProps
		{
			get { return this.fillProperties; }
			set { this.fillProperties = value; }
		}

		///<summary>Рисует видимую часть объекта.</summary>
		///<param name="viewMap">Вид документа.</param>
		///<param name="graphics">Графическая плоскость.</param>
		///<param name="fillColor">Цвет, которым будут залиты внутренние части объекта.</param>
		///<param name="lineColor">Цвет, который будет являться цветом линии.</param>
		protected virtual void Draw( ViewMap2D viewMap, Graphics graphics, Color fillColor, Color lineColor )
		{
			// заливка полигона
			Brush brush = this.fillProperties.CreateBrush( Rectangle.Empty, fillColor, viewMap,
				( double )this.lineProperties.Width, graphics.DpiX, graphics.DpiY, this.IsSelected );
			// A null brush means no fill; only the outline is drawn.
			if( null != brush )
			{
				using( brush )
				using( GraphicsPath graphicsPath = new GraphicsPath() )
				{
					// http://msdn.microsoft.com/ru-ru/library/system.drawing.drawing2d.graphicspath.aspx
					// http://msdn.microsoft.com/en-us/library/system.drawing.drawing2d.graphicspath.addlines.aspx
					// http://msdn.microsoft.com/ru-ru/library/system.drawing.point.aspx
					List<Point> polyPoints = new List<Point>();
					foreach( Poly2 contour in this.poly.Contours )
					{
						// Only closed contours with at least three points are filled, so open
						// polylines get an outline but no fill.
						if( ( true == contour.Closed ) && ( 2 < contour.PointCount ) )
						{
							Point[] gPoints = new Point[contour.PointCount];
							for( int i = 0; i < contour.PointCount; i++ )
							{
								gPoints[i] = viewMap.ViewManCtoDC( contour.Points[i] );
							}
							// All contours are added to one path, so under the default alternate
							// fill mode inner contours become holes.
							graphicsPath.AddPolygon( gPoints );
							polyPoints.AddRange( gPoints );
						}
					}

					if( this.fillProperties.IsTransformableBrush( brush ) )
					{
						// Rendering quality is changed only for rotated symbols, and the settings
						// stay on the shared Graphics after this call.
						if( 0.0 != this.fillProperties.UserSymbolRotation )
						{
							graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
							graphics.SmoothingMode = SmoothingMode.AntiAlias;
							graphics.PixelOffsetMode = PixelOffsetMode.None;
							graphics.CompositingQuality = CompositingQuality.AssumeLinear;
						}

						// Нельзя rect передавать в метод по ссылке
						// ValidateBounds не работает со структурами в качестве параметров.
						Rectangle rect = DrawUtil.ComputeBounds( polyPoints.ToArray() );
						// A zero-width or zero-height bounding box skips the fill; the outline is
						// still drawn.
						if( ( 0 == rect.Height ) || ( 0 == rect.Width ) )
						{
							graphicsPath.Reset();
						}

						// находить верхнюю левую точку
						Point startingPoint = new Point();
						// Only X is compared, so the starting point is the leftmost point, and the
						// first of several with equal X is kept.
						startingPoint.X = Int32.MaxValue;
						foreach( Point polyPoint in polyPoints )
						{
							if( startingPoint.X > polyPoint.X )
							{
								startingPoint.X = polyPoint.X;
								startingPoint.Y = polyPoint.Y;
							}
						}

						if( ( polyPoints.Count > 0 ) && ( 0 != rect.Height ) && ( 0 != rect.Width ) )
						{
							this.fillProperties.TransformBrush( brush, rect, viewMap, startingPoint );
						}
					}

					TextureBrush textureBrush = ( brush as TextureBrush );
					if( null != textureBrush )
					{
						graphics.FillPath( textureBrush, graphicsPath );
						// This brush is the same object as the one in the using block, so it is
						// disposed a second time when that block ends.
						textureBrush.Dispose();
					}
					else
					{
						graphics.FillPath( brush, graphicsPath );
					}
				}
			}

			// полигон
			Pen pen = viewMap.CreateScaledPen( this.lineProperties, graphics, lineColor, null );
			if( null != pen )
			{
				using( pen )
				{
					foreach( Poly2 contour in this.poly.Contours )
					{
						// Outlines are drawn for every contour, including open ones and those with
						// too few points to fill.
						Point[] gPoints = new Point[contour.PointCount];
						for( int i = 0; i < contour.PointCount; i++ )
						{
							gPoints[i] = viewMap.ViewManCtoDC( contour.Points[i] );
						}

						if( contour.Closed )
						{
							graphics.DrawPolygon( pen, gPoints );
						}
						else
						{
							graphics.DrawLines( pen, gPoints );
						}
					}
				}
			}
		}

		///<summary>Полигон, входящий в данный виртуальный объект.</summary>
		public Poly2Ex Poly
		{
			get { return this.poly; }
		}
	}
}
