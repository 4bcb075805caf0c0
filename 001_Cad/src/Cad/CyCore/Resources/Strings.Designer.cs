namespace Cad.CyCore.Resources {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen anschließend ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cad.CyCore.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Generic.CyDocument.xml ähnelt.
        /// </summary>
        public static string filMainDefaultOutput {
            get {
                return ResourceManager.GetString("filMainDefaultOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Addons\\PlugIn.xml ähnelt.
        /// </summary>
        public static string filPlugInsXmlFile {
            get {
                return ResourceManager.GetString("filPlugInsXmlFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die paths.txt ähnelt.
        /// </summary>
        public static string filUserPaths {
            get {
                return ResourceManager.GetString("filUserPaths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kreis ähnelt.
        /// </summary>
        public static string HookTypeCircle {
            get {
                return ResourceManager.GetString("HookTypeCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechteck ähnelt.
        /// </summary>
        public static string HookTypeSquare {
            get {
                return ResourceManager.GetString("HookTypeSquare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktive Folie ähnelt.
        /// </summary>
        public static string menuActiveFoil {
            get {
                return ResourceManager.GetString("menuActiveFoil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektgruppe löschen... ähnelt.
        /// </summary>
        public static string menuDeleteObjectGroup {
            get {
                return ResourceManager.GetString("menuDeleteObjectGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Raster-/Magnet-Einrastung... ähnelt.
        /// </summary>
        public static string menuSnapSettings {
            get {
                return ResourceManager.GetString("menuSnapSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sichtbarkeit ähnelt.
        /// </summary>
        public static string menuVisibility {
            get {
                return ResourceManager.GetString("menuVisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundobjektgruppe hinzufügen ähnelt.
        /// </summary>
        public static string mnuAddBaseObjectgroup {
            get {
                return ResourceManager.GetString("mnuAddBaseObjectgroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Ersatzobjekt hinzufügen ähnelt.
        /// </summary>
        public static string mnuAddReplacement2D {
            get {
                return ResourceManager.GetString("mnuAddReplacement2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Skalierung anpassen... ähnelt.
        /// </summary>
        public static string mnuAdjustScaling {
            get {
                return ResourceManager.GetString("mnuAdjustScaling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ändern der Zielfolie... ähnelt.
        /// </summary>
        public static string mnuChangeObjectFoil {
            get {
                return ResourceManager.GetString("mnuChangeObjectFoil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zielfolienänderungsdialog anzeigen ähnelt.
        /// </summary>
        public static string mnuChangeObjectFoilDialog {
            get {
                return ResourceManager.GetString("mnuChangeObjectFoilDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl in Zielfolie kopieren... ähnelt.
        /// </summary>
        public static string mnuCopySelectionToFoil {
            get {
                return ResourceManager.GetString("mnuCopySelectionToFoil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sichtbarkeiten kopieren ähnelt.
        /// </summary>
        public static string mnuCopyVisibilities {
            get {
                return ResourceManager.GetString("mnuCopyVisibilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie mit der Maus oder suchen Sie unter Optionen nach Einstellungen. ähnelt.
        /// </summary>
        public static string mnuDefaultTaskText {
            get {
                return ResourceManager.GetString("mnuDefaultTaskText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vordere Ansicht öffnen ähnelt.
        /// </summary>
        public static string mnuOpenFrontView {
            get {
                return ResourceManager.GetString("mnuOpenFrontView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften ähnelt.
        /// </summary>
        public static string mnuProperties {
            get {
                return ResourceManager.GetString("mnuProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linien verschieben ähnelt.
        /// </summary>
        public static string mnuReshapeEdgesTranslation {
            get {
                return ResourceManager.GetString("mnuReshapeEdgesTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linie verschieben ähnelt.
        /// </summary>
        public static string mnuReshapeEdgeTranslation {
            get {
                return ResourceManager.GetString("mnuReshapeEdgeTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neugestalten numerisch... ähnelt.
        /// </summary>
        public static string mnuReshapeNumeric {
            get {
                return ResourceManager.GetString("mnuReshapeNumeric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkt entfernen... ähnelt.
        /// </summary>
        public static string mnuReshapePointDeletion {
            get {
                return ResourceManager.GetString("mnuReshapePointDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkt einfügen... ähnelt.
        /// </summary>
        public static string mnuReshapePointInsertion {
            get {
                return ResourceManager.GetString("mnuReshapePointInsertion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachmaß auflösen... ähnelt.
        /// </summary>
        public static string mnuResolveMultiMeasure {
            get {
                return ResourceManager.GetString("mnuResolveMultiMeasure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl als Profil speichern... ähnelt.
        /// </summary>
        public static string mnuSaveSelectionAsProfile {
            get {
                return ResourceManager.GetString("mnuSaveSelectionAsProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl als Symbol speichern- ähnelt.
        /// </summary>
        public static string mnuSaveSelectionAsSymbol {
            get {
                return ResourceManager.GetString("mnuSaveSelectionAsSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle anzeigen ähnelt.
        /// </summary>
        public static string mnuShowAll {
            get {
                return ResourceManager.GetString("mnuShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abbrechen ähnelt.
        /// </summary>
        public static string mnuToolAbort {
            get {
                return ResourceManager.GetString("mnuToolAbort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften zuweisen... ähnelt.
        /// </summary>
        public static string mnuToolAssignProperties {
            get {
                return ResourceManager.GetString("mnuToolAssignProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fertig ähnelt.
        /// </summary>
        public static string mnuToolDone {
            get {
                return ResourceManager.GetString("mnuToolDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text ändern ähnelt.
        /// </summary>
        public static string mnuToolEditItemText {
            get {
                return ResourceManager.GetString("mnuToolEditItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tool beenden ähnelt.
        /// </summary>
        public static string mnuToolExit {
            get {
                return ResourceManager.GetString("mnuToolExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachkopie... ähnelt.
        /// </summary>
        public static string mnuToolMultiCopy {
            get {
                return ResourceManager.GetString("mnuToolMultiCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Basispunkt ähnelt.
        /// </summary>
        public static string mnuToolPCCoordinates {
            get {
                return ResourceManager.GetString("mnuToolPCCoordinates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnittpunkt... ähnelt.
        /// </summary>
        public static string mnuToolPCIntersectionPoint {
            get {
                return ResourceManager.GetString("mnuToolPCIntersectionPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mittelpunkt... ähnelt.
        /// </summary>
        public static string mnuToolPCMidpoint {
            get {
                return ResourceManager.GetString("mnuToolPCMidpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abstand... ähnelt.
        /// </summary>
        public static string mnuToolPCOffsetPoint {
            get {
                return ResourceManager.GetString("mnuToolPCOffsetPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lot ähnelt.
        /// </summary>
        public static string mnuToolPCPerpendicular {
            get {
                return ResourceManager.GetString("mnuToolPCPerpendicular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkt in Länge... ähnelt.
        /// </summary>
        public static string mnuToolPCPointInDistance {
            get {
                return ResourceManager.GetString("mnuToolPCPointInDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkt in Verlängerung... ähnelt.
        /// </summary>
        public static string mnuToolPCPointInExtension {
            get {
                return ResourceManager.GetString("mnuToolPCPointInExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punktkonstruktion ähnelt.
        /// </summary>
        public static string mnuToolPointConstruction {
            get {
                return ResourceManager.GetString("mnuToolPointConstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften ähnelt.
        /// </summary>
        public static string mnuToolProperties {
            get {
                return ResourceManager.GetString("mnuToolProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl ähnelt.
        /// </summary>
        public static string mnuToolSelection {
            get {
                return ResourceManager.GetString("mnuToolSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansicht... ähnelt.
        /// </summary>
        public static string mnuToolView {
            get {
                return ResourceManager.GetString("mnuToolView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sichtbarkeiten ähnelt.
        /// </summary>
        public static string mnuVisibilities {
            get {
                return ResourceManager.GetString("mnuVisibilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Zugriff auf diese Datei ist nicht möglich. Die Datei wird benutzt oder existiert nicht. ähnelt.
        /// </summary>
        public static string msgAccessViolation {
            get {
                return ResourceManager.GetString("msgAccessViolation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Dateizugriff ähnelt.
        /// </summary>
        public static string msgAccessViolationTitle {
            get {
                return ResourceManager.GetString("msgAccessViolationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundobjektgruppenlimit {0} im Dokument überschritten ähnelt.
        /// </summary>
        public static string msgBaseObjectLimitExceeded {
            get {
                return ResourceManager.GetString("msgBaseObjectLimitExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie den aktuell markierten Schnitt wirklich löschen? ähnelt.
        /// </summary>
        public static string msgDeleteSectionText {
            get {
                return ResourceManager.GetString("msgDeleteSectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt löschen ähnelt.
        /// </summary>
        public static string msgDeleteSectionTitle {
            get {
                return ResourceManager.GetString("msgDeleteSectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Dokument ist in diesem {0} bereits geöffnet. Es kann nur eine Instanz des Dokuments pro Fenster bearbeitet werden. ähnelt.
        /// </summary>
        public static string msgDocumentAlreadyLoaded {
            get {
                return ResourceManager.GetString("msgDocumentAlreadyLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Dokumentdatei konnte nicht gefunden werden. ähnelt.
        /// </summary>
        public static string msgDocumentFileNotFound {
            get {
                return ResourceManager.GetString("msgDocumentFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie einen Namen ein. ähnelt.
        /// </summary>
        public static string msgEmptyViewPointName {
            get {
                return ResourceManager.GetString("msgEmptyViewPointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler bei der Gruppenauflösung! ähnelt.
        /// </summary>
        public static string msgErrorGroupDissolving {
            get {
                return ResourceManager.GetString("msgErrorGroupDissolving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie haben nur eingeschränkten Zugriff auf diese Datei. ähnelt.
        /// </summary>
        public static string msgFileAccessDenied {
            get {
                return ResourceManager.GetString("msgFileAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Datei wird noch von einem anderen Programm benutzt. ähnelt.
        /// </summary>
        public static string msgFileInUse {
            get {
                return ResourceManager.GetString("msgFileInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Datei {0} wurde nicht gefunden. ähnelt.
        /// </summary>
        public static string msgFileNotFound {
            get {
                return ResourceManager.GetString("msgFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Bilddatei &apos;{0}&apos; konnte nicht gefunden werden. ähnelt.
        /// </summary>
        public static string msgImageFileNotFound {
            get {
                return ResourceManager.GetString("msgImageFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &apos;{0}&apos; ist keine gültige EMail-Adresse. Bitte geben Sie eine korrekte EMail-Adresse ein. ähnelt.
        /// </summary>
        public static string msgInvalidMail {
            get {
                return ResourceManager.GetString("msgInvalidMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Während des Ladevorgangs traten Fehler auf. Mehr Informationen finden sich in der Fehlerausgabe mit dem Tool &quot;Diagnose anzeigen&quot; ähnelt.
        /// </summary>
        public static string msgLoadedWithErrors {
            get {
                return ResourceManager.GetString("msgLoadedWithErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Ladevorgang wurde mit dem Tool &quot;Diagnose anzeigen&quot; abgebrochen. ähnelt.
        /// </summary>
        public static string msgLoadingAborted {
            get {
                return ResourceManager.GetString("msgLoadingAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bestimmte 3D-Gruppenobjekte wurden ohne die zugehörigen 3D-Ersatzobjekte in Dokumente der Vorgängerversionen geschrieben. Bitte gehen Sie im Addonmanager zu den Einstellungen und klicken Sie dort auf &quot;Lokale Konfiguration bereinigen&quot;. ähnelt.
        /// </summary>
        public static string msgMissing3DGroupObjects {
            get {
                return ResourceManager.GetString("msgMissing3DGroupObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge:
        ///---------------------------------------
        ///Es wurden keine neuen/aktualisierten Addons gefunden. ähnelt.
        /// </summary>
        public static string msgNoAddOnsAvailable {
            get {
                return ResourceManager.GetString("msgNoAddOnsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die markierten Elemente haben keine zuweisbaren Eigenschaften. ähnelt.
        /// </summary>
        public static string msgNoAssignableProperties {
            get {
                return ResourceManager.GetString("msgNoAssignableProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie haben keine Datei ausgewählt. ähnelt.
        /// </summary>
        public static string msgNoFileSelected {
            get {
                return ResourceManager.GetString("msgNoFileSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es konnte kein Ladeprogramm für diese Datei gefunden werden. ähnelt.
        /// </summary>
        public static string msgNoLoaderAvailable {
            get {
                return ResourceManager.GetString("msgNoLoaderAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zur Zeit stehen uns keine weiteren News zur Verfügung, die Sie bisher noch nicht gesehen haben. ähnelt.
        /// </summary>
        public static string msgNoNewsAvailable {
            get {
                return ResourceManager.GetString("msgNoNewsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für {0} wurden keine aktiven PlugIns gefunden. ähnelt.
        /// </summary>
        public static string msgNoPlugInsAvailable {
            get {
                return ResourceManager.GetString("msgNoPlugInsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Aktion ergab 0 resultierende Objekte mit der vorliegenden Einstellung für den Geltungsbereich. Bitte passen sie gegebenenfalls den Geltungsbereich an um Objekte zu erhalten. ähnelt.
        /// </summary>
        public static string msgNoResultingObjectsInScope {
            get {
                return ResourceManager.GetString("msgNoResultingObjectsInScope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Aktion ergab 0 Zielobjekte mit der vorliegenden Einstellung für den Geltungsbereich. ähnelt.
        /// </summary>
        public static string msgNoTargetObjectsInScope {
            get {
                return ResourceManager.GetString("msgNoTargetObjectsInScope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für diese Aktion ist nicht genug Platz auf ihrer Festplatte. ähnelt.
        /// </summary>
        public static string msgNotEnoughDiscspace {
            get {
                return ResourceManager.GetString("msgNotEnoughDiscspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge:
        ///---------------------------------------
        ///Es wurden keine neuen/aktualisierten Downloads gefunden. ähnelt.
        /// </summary>
        public static string msgNoUpdatesAvailable {
            get {
                return ResourceManager.GetString("msgNoUpdatesAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Manager kann nicht für diese Programmversion genutzt werden. ähnelt.
        /// </summary>
        public static string msgNoUpdateStatusAvailable {
            get {
                return ResourceManager.GetString("msgNoUpdateStatusAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie haben keine gültigen Zielobjekte für diese Aktion ausgewählt. ähnelt.
        /// </summary>
        public static string msgNoValidTargetObjects {
            get {
                return ResourceManager.GetString("msgNoValidTargetObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es konnte kein Speicherprogramm für diese Datei gefunden werden. ähnelt.
        /// </summary>
        public static string msgNoWriterAvailable {
            get {
                return ResourceManager.GetString("msgNoWriterAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die ausgewählte Objektdatei &quot;{0}&quot; wurde nicht gefunden. ähnelt.
        /// </summary>
        public static string msgObjectFileNotFound {
            get {
                return ResourceManager.GetString("msgObjectFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Speicherort enthält bereits eine Datei mit dem Namen &apos;{0}&apos;. Möchten Sie die vorhandene Datei überschreiben? ähnelt.
        /// </summary>
        public static string msgOverWriteFile {
            get {
                return ResourceManager.GetString("msgOverWriteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Speicherort enthält bereits Dateien mit gleichen Namen wie diejenigen, die Sie speichern wollen. Möchten Sie die vorhandenen Dateien überschreiben? ähnelt.
        /// </summary>
        public static string msgOverWriteFiles {
            get {
                return ResourceManager.GetString("msgOverWriteFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die zu ladende Datei ist nicht mit der Version der Anwendung kompatibel. ähnelt.
        /// </summary>
        public static string msgProjectFileNotCompatible {
            get {
                return ResourceManager.GetString("msgProjectFileNotCompatible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ein Symbol mit dem Namen &apos;{0}&apos; ist bereits im Dokument vorhanden. Soll das vorhandene Symbol überschrieben werden? ähnelt.
        /// </summary>
        public static string msgSymbolChunkAlreadyExists {
            get {
                return ResourceManager.GetString("msgSymbolChunkAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Symboldatei &quot;{0}&quot; wurde nicht gefunden. ähnelt.
        /// </summary>
        public static string msgSymbolFileNotFound {
            get {
                return ResourceManager.GetString("msgSymbolFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bestimmte Aktionen dauern noch an. Möchten Sie wirklich Beenden? ähnelt.
        /// </summary>
        public static string msgThreadsRunning {
            get {
                return ResourceManager.GetString("msgThreadsRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Laufende Thread ähnelt.
        /// </summary>
        public static string msgThreadsTitle {
            get {
                return ResourceManager.GetString("msgThreadsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eine Ansicht mit diesem Namen existiert bereits. ähnelt.
        /// </summary>
        public static string msgViewPointExists {
            get {
                return ResourceManager.GetString("msgViewPointExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In der Datei werden in keiner Ihrer Ansichten Daten gespeichert, die an diese spezielle Ansicht gebunden sind. ähnelt.
        /// </summary>
        public static string msgWarningAnyViewSpecificData {
            get {
                return ResourceManager.GetString("msgWarningAnyViewSpecificData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie wirklich beenden? ähnelt.
        /// </summary>
        public static string msgWarningApplicationExit {
            get {
                return ResourceManager.GetString("msgWarningApplicationExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In der Datei werden nicht in allen Ansichten Daten gespeichert, die an diese spezielle Ansicht gebunden sind. ähnelt.
        /// </summary>
        public static string msgWarningViewSpecificData {
            get {
                return ResourceManager.GetString("msgWarningViewSpecificData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es stehen nur noch Sicherungsdateien zur Verfügung.\nMöchten Sie ein Dokument wiederherstellen? ähnelt.
        /// </summary>
        public static string msgWriteBackupRestore {
            get {
                return ResourceManager.GetString("msgWriteBackupRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Datei ist gegen Schreiben geschützt. ähnelt.
        /// </summary>
        public static string msgWriteProtected {
            get {
                return ResourceManager.GetString("msgWriteProtected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Vorgang wurde abgebrochen. ähnelt.
        /// </summary>
        public static string msgWritingAborted {
            get {
                return ResourceManager.GetString("msgWritingAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es konnten keine Objekte in die Datei geschrieben werden. ähnelt.
        /// </summary>
        public static string msgWrittenEmptyFile {
            get {
                return ResourceManager.GetString("msgWrittenEmptyFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Während des Schreibvorgangs traten Fehler auf. Mehr Informationen finden sich in der Fehlerausgabe ähnelt.
        /// </summary>
        public static string msgWrittenWithErrors {
            get {
                return ResourceManager.GetString("msgWrittenWithErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stütze ähnelt.
        /// </summary>
        public static string SelectableObjectColumn {
            get {
                return ResourceManager.GetString("SelectableObjectColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Öffnung ähnelt.
        /// </summary>
        public static string SelectableObjectDoor {
            get {
                return ResourceManager.GetString("SelectableObjectDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beschriftung ähnelt.
        /// </summary>
        public static string SelectableObjectLabel {
            get {
                return ResourceManager.GetString("SelectableObjectLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objekt ähnelt.
        /// </summary>
        public static string SelectableObjectObject {
            get {
                return ResourceManager.GetString("SelectableObjectObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dach ähnelt.
        /// </summary>
        public static string SelectableObjectRoof {
            get {
                return ResourceManager.GetString("SelectableObjectRoof", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wand ähnelt.
        /// </summary>
        public static string SelectableObjectWall {
            get {
                return ResourceManager.GetString("SelectableObjectWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fenster ähnelt.
        /// </summary>
        public static string SelectableObjectWindow {
            get {
                return ResourceManager.GetString("SelectableObjectWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stütze ähnelt.
        /// </summary>
        public static string SnapableObjectColumn {
            get {
                return ResourceManager.GetString("SnapableObjectColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Öffnung ähnelt.
        /// </summary>
        public static string SnapableObjectDoor {
            get {
                return ResourceManager.GetString("SnapableObjectDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beschriftung ähnelt.
        /// </summary>
        public static string SnapableObjectLabel {
            get {
                return ResourceManager.GetString("SnapableObjectLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objekt ähnelt.
        /// </summary>
        public static string SnapableObjectObject {
            get {
                return ResourceManager.GetString("SnapableObjectObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dach ähnelt.
        /// </summary>
        public static string SnapableObjectRoof {
            get {
                return ResourceManager.GetString("SnapableObjectRoof", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wand ähnelt.
        /// </summary>
        public static string SnapableObjectWall {
            get {
                return ResourceManager.GetString("SnapableObjectWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fenster ähnelt.
        /// </summary>
        public static string SnapableObjectWindow {
            get {
                return ResourceManager.GetString("SnapableObjectWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Seite ähnelt.
        /// </summary>
        public static string srtViewAdjustmentTop {
            get {
                return ResourceManager.GetString("srtViewAdjustmentTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle Eigenschaften ähnelt.
        /// </summary>
        public static string strAllProps {
            get {
                return ResourceManager.GetString("strAllProps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle markierten Objekte ähnelt.
        /// </summary>
        public static string strAllSelectedObjects {
            get {
                return ResourceManager.GetString("strAllSelectedObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzahl ähnelt.
        /// </summary>
        public static string strAmount {
            get {
                return ResourceManager.GetString("strAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Winkel ähnelt.
        /// </summary>
        public static string strAngle {
            get {
                return ResourceManager.GetString("strAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zielwinkel ähnelt.
        /// </summary>
        public static string strAngleTargetAngle {
            get {
                return ResourceManager.GetString("strAngleTargetAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Programmeinstellungen ähnelt.
        /// </summary>
        public static string strAppSettingsDialogTitle {
            get {
                return ResourceManager.GetString("strAppSettingsDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bogens ähnelt.
        /// </summary>
        public static string strArcGenitive {
            get {
                return ResourceManager.GetString("strArcGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bögen ähnelt.
        /// </summary>
        public static string strArcPlural {
            get {
                return ResourceManager.GetString("strArcPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bogen ähnelt.
        /// </summary>
        public static string strArcSingular {
            get {
                return ResourceManager.GetString("strArcSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Größe ähnelt.
        /// </summary>
        public static string strArcSize {
            get {
                return ResourceManager.GetString("strArcSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die An allen Linien ähnelt.
        /// </summary>
        public static string strArrowAtAlLines {
            get {
                return ResourceManager.GetString("strArrowAtAlLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Füllhinweise ähnelt.
        /// </summary>
        public static string strArrowFillProps {
            get {
                return ResourceManager.GetString("strArrowFillProps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfeils ähnelt.
        /// </summary>
        public static string strArrowGenitive {
            get {
                return ResourceManager.GetString("strArrowGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfeilhöhe ähnelt.
        /// </summary>
        public static string strArrowHeight {
            get {
                return ResourceManager.GetString("strArrowHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfeile ähnelt.
        /// </summary>
        public static string strArrowPlural {
            get {
                return ResourceManager.GetString("strArrowPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfeil ähnelt.
        /// </summary>
        public static string strArrowSingular {
            get {
                return ResourceManager.GetString("strArrowSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfeiltyp ähnelt.
        /// </summary>
        public static string strArrowType {
            get {
                return ResourceManager.GetString("strArrowType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfeilbreite ähnelt.
        /// </summary>
        public static string strArrowWidth {
            get {
                return ResourceManager.GetString("strArrowWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Artikelname ähnelt.
        /// </summary>
        public static string strArticleName {
            get {
                return ResourceManager.GetString("strArticleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Artikelnummer ähnelt.
        /// </summary>
        public static string strArticleNumber {
            get {
                return ResourceManager.GetString("strArticleNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften werden zugewiesen ähnelt.
        /// </summary>
        public static string strAssignPropertiesAssigning {
            get {
                return ResourceManager.GetString("strAssignPropertiesAssigning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften werden evaluiert ähnelt.
        /// </summary>
        public static string strAssignPropertiesEvaluating {
            get {
                return ResourceManager.GetString("strAssignPropertiesEvaluating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften werden finalisiert ähnelt.
        /// </summary>
        public static string strAssignPropertiesFinalizing {
            get {
                return ResourceManager.GetString("strAssignPropertiesFinalizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften werden initialisiert ähnelt.
        /// </summary>
        public static string strAssignPropertiesInitializing {
            get {
                return ResourceManager.GetString("strAssignPropertiesInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften zuweisen ähnelt.
        /// </summary>
        public static string strAssignPropertiesTitle {
            get {
                return ResourceManager.GetString("strAssignPropertiesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften ändern ähnelt.
        /// </summary>
        public static string strAssignPropertiesUndo {
            get {
                return ResourceManager.GetString("strAssignPropertiesUndo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Position ähnelt.
        /// </summary>
        public static string strAutoPosition {
            get {
                return ResourceManager.GetString("strAutoPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Basisachse ähnelt.
        /// </summary>
        public static string strBaseAxis {
            get {
                return ResourceManager.GetString("strBaseAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundschalen-Einstellungen ähnelt.
        /// </summary>
        public static string strBaseObjectDialogTitle {
            get {
                return ResourceManager.GetString("strBaseObjectDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundobjektgruppe ähnelt.
        /// </summary>
        public static string strBaseObjectGenitive {
            get {
                return ResourceManager.GetString("strBaseObjectGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundobjektgruppen ähnelt.
        /// </summary>
        public static string strBaseObjectPlural {
            get {
                return ResourceManager.GetString("strBaseObjectPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundobjektgruppe ähnelt.
        /// </summary>
        public static string strBaseObjectSingular {
            get {
                return ResourceManager.GetString("strBaseObjectSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grundeinstellungen ähnelt.
        /// </summary>
        public static string strBasePropertiesDialogTitle {
            get {
                return ResourceManager.GetString("strBasePropertiesDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Über die ESC-Taste abbrechen ähnelt.
        /// </summary>
        public static string strCancelWithEscape {
            get {
                return ResourceManager.GetString("strCancelWithEscape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Begrenzung und Text ähnelt.
        /// </summary>
        public static string strCapPerspectiveViewBox {
            get {
                return ResourceManager.GetString("strCapPerspectiveViewBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fangmarken ähnelt.
        /// </summary>
        public static string strCatConstrAid {
            get {
                return ResourceManager.GetString("strCatConstrAid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Grafik ähnelt.
        /// </summary>
        public static string strCatGraphics2D {
            get {
                return ResourceManager.GetString("strCatGraphics2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Körper ähnelt.
        /// </summary>
        public static string strCatGraphics3D {
            get {
                return ResourceManager.GetString("strCatGraphics3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vermessung ähnelt.
        /// </summary>
        public static string strCatMeasurement {
            get {
                return ResourceManager.GetString("strCatMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt - Tiefe anpassen ähnelt.
        /// </summary>
        public static string strChangeSectionDepth {
            get {
                return ResourceManager.GetString("strChangeSectionDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KindTextbeschriftung ähnelt.
        /// </summary>
        public static string strChildTextLabelGenitive {
            get {
                return ResourceManager.GetString("strChildTextLabelGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KindTextbeschriftungen ähnelt.
        /// </summary>
        public static string strChildTextLabelPlural {
            get {
                return ResourceManager.GetString("strChildTextLabelPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KindTextbeschriftung ähnelt.
        /// </summary>
        public static string strChildTextLabelSingular {
            get {
                return ResourceManager.GetString("strChildTextLabelSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kindtext-Positionen ähnelt.
        /// </summary>
        public static string strChildTextPositionPlural {
            get {
                return ResourceManager.GetString("strChildTextPositionPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichten wählen ähnelt.
        /// </summary>
        public static string strChooseViews {
            get {
                return ResourceManager.GetString("strChooseViews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kreises ähnelt.
        /// </summary>
        public static string strCircleGenitive {
            get {
                return ResourceManager.GetString("strCircleGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kreise ähnelt.
        /// </summary>
        public static string strCirclePlural {
            get {
                return ResourceManager.GetString("strCirclePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kreis ähnelt.
        /// </summary>
        public static string strCircleSingular {
            get {
                return ResourceManager.GetString("strCircleSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Applikation schließen ähnelt.
        /// </summary>
        public static string strCloseApp {
            get {
                return ResourceManager.GetString("strCloseApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geschlossener Pfeil ähnelt.
        /// </summary>
        public static string strClosedArrow {
            get {
                return ResourceManager.GetString("strClosedArrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument schließen ähnelt.
        /// </summary>
        public static string strCloseDocument {
            get {
                return ResourceManager.GetString("strCloseDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Farbe ähnelt.
        /// </summary>
        public static string strColor {
            get {
                return ResourceManager.GetString("strColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allgemeine Eigenschaften ähnelt.
        /// </summary>
        public static string strCommonProps {
            get {
                return ResourceManager.GetString("strCommonProps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allgemeine Einstellungen ähnelt.
        /// </summary>
        public static string strCommonSettingsDialogTitle {
            get {
                return ResourceManager.GetString("strCommonSettingsDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kompatibilität ähnelt.
        /// </summary>
        public static string strCompatibility {
            get {
                return ResourceManager.GetString("strCompatibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die An ältere Versionen anpassen ähnelt.
        /// </summary>
        public static string strCompatible1x {
            get {
                return ResourceManager.GetString("strCompatible1x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue Dokumente werden so gespeichert, dass sie auch von der Version 13.x geöffnet werden können. Die Speicherung nimmt einige Änderungen an den im Dokument enthaltenen Daten vor und funktioniert z.B. anders mit Symbolen. ähnelt.
        /// </summary>
        public static string strCompatible1xDesc {
            get {
                return ResourceManager.GetString("strCompatible1xDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DIN-1356-konform darstellen ähnelt.
        /// </summary>
        public static string strConformDIN1356 {
            get {
                return ResourceManager.GetString("strConformDIN1356", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Koordinaten ähnelt.
        /// </summary>
        public static string strCoordinateInput {
            get {
                return ResourceManager.GetString("strCoordinateInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopieren ähnelt.
        /// </summary>
        public static string strCopy {
            get {
                return ResourceManager.GetString("strCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopierinhalt: {0} ähnelt.
        /// </summary>
        public static string strCopyBufferContent {
            get {
                return ResourceManager.GetString("strCopyBufferContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es trat ein Fehler beim Kopieren oder Ausschneiden auf. Möglicherweise sind einige kopierte Objekte in dieser Anwendung nicht verfügbar, versuchen Sie einen anderen Import. ähnelt.
        /// </summary>
        public static string strCopyCutPasteExceptionMsg {
            get {
                return ResourceManager.GetString("strCopyCutPasteExceptionMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Kopieren oder Ausschneiden ähnelt.
        /// </summary>
        public static string strCopyCutPasteExceptionTitle {
            get {
                return ResourceManager.GetString("strCopyCutPasteExceptionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lizenz kopieren ähnelt.
        /// </summary>
        public static string strCopyLicenseInfo {
            get {
                return ResourceManager.GetString("strCopyLicenseInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Straßendecke ähnelt.
        /// </summary>
        public static string strCoverage {
            get {
                return ResourceManager.GetString("strCoverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue GrafikSicht ähnelt.
        /// </summary>
        public static string strCreateGraphicsView {
            get {
                return ResourceManager.GetString("strCreateGraphicsView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue 3D-Ansicht ähnelt.
        /// </summary>
        public static string strCreatePerspectiveView {
            get {
                return ResourceManager.GetString("strCreatePerspectiveView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabellenkalkulation (*.csv) ähnelt.
        /// </summary>
        public static string strCsvFileDescription {
            get {
                return ResourceManager.GetString("strCsvFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ctrl-Strg-Taste ähnelt.
        /// </summary>
        public static string strCTRLLocalized {
            get {
                return ResourceManager.GetString("strCTRLLocalized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktuelle Sicht ähnelt.
        /// </summary>
        public static string strCurrentView {
            get {
                return ResourceManager.GetString("strCurrentView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausschneiden ähnelt.
        /// </summary>
        public static string strCut {
            get {
                return ResourceManager.GetString("strCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzahl Nachkommastellen ähnelt.
        /// </summary>
        public static string strDecimalPlaces {
            get {
                return ResourceManager.GetString("strDecimalPlaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folie ähnelt.
        /// </summary>
        public static string strDefaultFoilName {
            get {
                return ResourceManager.GetString("strDefaultFoilName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für den Standard-Objekthersteller.
        /// </summary>
        public static string strDefaultObjectCompany {
            get {
                return ResourceManager.GetString("strDefaultObjectCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für den Link des Standard-Objektherstellers.
        /// </summary>
        public static string strDefaultObjectCompanyLink {
            get {
                return ResourceManager.GetString("strDefaultObjectCompanyLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Klicken Sie hier ähnelt.
        /// </summary>
        public static string strDefaultObjectCompanyLinkText {
            get {
                return ResourceManager.GetString("strDefaultObjectCompanyLinkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zentimeter ähnelt.
        /// </summary>
        public static string strDefaultUnit {
            get {
                return ResourceManager.GetString("strDefaultUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geben Sie in der Zeichenebene Winkel und Richtung der Führungslinie ein. ähnelt.
        /// </summary>
        public static string strDefineGuideAngleAndDir {
            get {
                return ResourceManager.GetString("strDefineGuideAngleAndDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grad ähnelt.
        /// </summary>
        public static string strDegrees {
            get {
                return ResourceManager.GetString("strDegrees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ost ähnelt.
        /// </summary>
        public static string strDegreesEast {
            get {
                return ResourceManager.GetString("strDegreesEast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nord ähnelt.
        /// </summary>
        public static string strDegreesNorth {
            get {
                return ResourceManager.GetString("strDegreesNorth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nordost ähnelt.
        /// </summary>
        public static string strDegreesNorthEast {
            get {
                return ResourceManager.GetString("strDegreesNorthEast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nordwest ähnelt.
        /// </summary>
        public static string strDegreesNorthWest {
            get {
                return ResourceManager.GetString("strDegreesNorthWest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Süd ähnelt.
        /// </summary>
        public static string strDegreesSouth {
            get {
                return ResourceManager.GetString("strDegreesSouth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Südost ähnelt.
        /// </summary>
        public static string strDegreesSouthEast {
            get {
                return ResourceManager.GetString("strDegreesSouthEast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Südwest ähnelt.
        /// </summary>
        public static string strDegreesSouthWest {
            get {
                return ResourceManager.GetString("strDegreesSouthWest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die West ähnelt.
        /// </summary>
        public static string strDegreesWest {
            get {
                return ResourceManager.GetString("strDegreesWest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        public static string strDelete {
            get {
                return ResourceManager.GetString("strDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entf-Taste ähnelt.
        /// </summary>
        public static string strDELLocalized {
            get {
                return ResourceManager.GetString("strDELLocalized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ordner bestimmen ähnelt.
        /// </summary>
        public static string strDetermineFolders {
            get {
                return ResourceManager.GetString("strDetermineFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Flächig ähnelt.
        /// </summary>
        public static string strDisplayModeFlat {
            get {
                return ResourceManager.GetString("strDisplayModeFlat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Flächig schattiert mit Textur ähnelt.
        /// </summary>
        public static string strDisplayModeFlatTextured {
            get {
                return ResourceManager.GetString("strDisplayModeFlatTextured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Realistisch ähnelt.
        /// </summary>
        public static string strDisplayModeFullFeatured {
            get {
                return ResourceManager.GetString("strDisplayModeFullFeatured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Realistisch schattiert mit Textur ähnelt.
        /// </summary>
        public static string strDisplayModeGouraudTextured {
            get {
                return ResourceManager.GetString("strDisplayModeGouraudTextured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schattierte Flächen mit verdeckter Kantendarstellung ähnelt.
        /// </summary>
        public static string strDisplayModeHiddenLine {
            get {
                return ResourceManager.GetString("strDisplayModeHiddenLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Inklined Modus ähnelt.
        /// </summary>
        public static string strDisplayModeInklined {
            get {
                return ResourceManager.GetString("strDisplayModeInklined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drahtgitter ähnelt.
        /// </summary>
        public static string strDisplayModeWire {
            get {
                return ResourceManager.GetString("strDisplayModeWire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entfernung zwischen 2 Punkten ähnelt.
        /// </summary>
        public static string strDistanceBetween {
            get {
                return ResourceManager.GetString("strDistanceBetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenpaket... ähnelt.
        /// </summary>
        public static string strDocLoadProgressChunk {
            get {
                return ResourceManager.GetString("strDocLoadProgressChunk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beenden... ähnelt.
        /// </summary>
        public static string strDocLoadProgressFinishing {
            get {
                return ResourceManager.GetString("strDocLoadProgressFinishing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geometrien... ähnelt.
        /// </summary>
        public static string strDocLoadProgressGeometries {
            get {
                return ResourceManager.GetString("strDocLoadProgressGeometries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Initialisieren... ähnelt.
        /// </summary>
        public static string strDocLoadProgressInitializing {
            get {
                return ResourceManager.GetString("strDocLoadProgressInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfügungen... ähnelt.
        /// </summary>
        public static string strDocLoadProgressInsert {
            get {
                return ResourceManager.GetString("strDocLoadProgressInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Materialien... ähnelt.
        /// </summary>
        public static string strDocLoadProgressMaterial {
            get {
                return ResourceManager.GetString("strDocLoadProgressMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Referenzen... ähnelt.
        /// </summary>
        public static string strDocLoadProgressReferences {
            get {
                return ResourceManager.GetString("strDocLoadProgressReferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ladevorgang... ähnelt.
        /// </summary>
        public static string strDocLoadProgressTitle {
            get {
                return ResourceManager.GetString("strDocLoadProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dialog und Meldungen zum Speichern und Laden ähnelt.
        /// </summary>
        public static string strDocumentDialogTitle {
            get {
                return ResourceManager.GetString("strDocumentDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumentname ähnelt.
        /// </summary>
        public static string strDocumentFileName {
            get {
                return ResourceManager.GetString("strDocumentFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokuments ähnelt.
        /// </summary>
        public static string strDocumentGenitive {
            get {
                return ResourceManager.GetString("strDocumentGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument-Manager ähnelt.
        /// </summary>
        public static string strDocumentManager {
            get {
                return ResourceManager.GetString("strDocumentManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumente ähnelt.
        /// </summary>
        public static string strDocumentPlural {
            get {
                return ResourceManager.GetString("strDocumentPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument ähnelt.
        /// </summary>
        public static string strDocumentSingular {
            get {
                return ResourceManager.GetString("strDocumentSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumenttitel ähnelt.
        /// </summary>
        public static string strDocumentTitle {
            get {
                return ResourceManager.GetString("strDocumentTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenspeicherung... ähnelt.
        /// </summary>
        public static string strDocWriteProgressChunk {
            get {
                return ResourceManager.GetString("strDocWriteProgressChunk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bilder... ähnelt.
        /// </summary>
        public static string strDocWriteProgressImages {
            get {
                return ResourceManager.GetString("strDocWriteProgressImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Initialisierung... ähnelt.
        /// </summary>
        public static string strDocWriteProgressInitializing {
            get {
                return ResourceManager.GetString("strDocWriteProgressInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Materialien... ähnelt.
        /// </summary>
        public static string strDocWriteProgressMaterial {
            get {
                return ResourceManager.GetString("strDocWriteProgressMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorschau... ähnelt.
        /// </summary>
        public static string strDocWriteProgressPreview {
            get {
                return ResourceManager.GetString("strDocWriteProgressPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Texturen... ähnelt.
        /// </summary>
        public static string strDocWriteProgressTextures {
            get {
                return ResourceManager.GetString("strDocWriteProgressTextures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichervorgang ähnelt.
        /// </summary>
        public static string strDocWriteProgressTitle {
            get {
                return ResourceManager.GetString("strDocWriteProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schließen der Ansicht ähnelt.
        /// </summary>
        public static string strEditingCloseViewsWizard {
            get {
                return ResourceManager.GetString("strEditingCloseViewsWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schließen der Ansicht ähnelt.
        /// </summary>
        public static string strEditingClosingViews {
            get {
                return ResourceManager.GetString("strEditingClosingViews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen... ähnelt.
        /// </summary>
        public static string strEditingDeleteWizard {
            get {
                return ResourceManager.GetString("strEditingDeleteWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswählen... ähnelt.
        /// </summary>
        public static string strEditingSelectWizard {
            get {
                return ResourceManager.GetString("strEditingSelectWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bearbeiten ähnelt.
        /// </summary>
        public static string strEditingToolbar {
            get {
                return ResourceManager.GetString("strEditingToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text ändern ähnelt.
        /// </summary>
        public static string strEditItemTextTitle {
            get {
                return ResourceManager.GetString("strEditItemTextTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Material ändern ähnelt.
        /// </summary>
        public static string strEditMaterial {
            get {
                return ResourceManager.GetString("strEditMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ellipse ähnelt.
        /// </summary>
        public static string strEllipseGenitive {
            get {
                return ResourceManager.GetString("strEllipseGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ellipsen ähnelt.
        /// </summary>
        public static string strEllipsePlural {
            get {
                return ResourceManager.GetString("strEllipsePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ellipse ähnelt.
        /// </summary>
        public static string strEllipseSingular {
            get {
                return ResourceManager.GetString("strEllipseSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte klicken Sie den Startpunkt an oder geben Sie ihn in das Koordinateneingabefeld ein. ähnelt.
        /// </summary>
        public static string strEnterStartPoint {
            get {
                return ResourceManager.GetString("strEnterStartPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Parameter wurde bereits gesetzt. ähnelt.
        /// </summary>
        public static string strExcAlreadySet {
            get {
                return ResourceManager.GetString("strExcAlreadySet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Parameter ist keine gültige Grundobjekt Eigenschaft. ähnelt.
        /// </summary>
        public static string strExcBasePropertiesInvalid {
            get {
                return ResourceManager.GetString("strExcBasePropertiesInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Argumente enthalten keine gültigen Kategoriewerkzeugdaten. ähnelt.
        /// </summary>
        public static string strExcCategoryToolsDataInvalid {
            get {
                return ResourceManager.GetString("strExcCategoryToolsDataInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Guids-Argumente dürfen nicht leer sein. ähnelt.
        /// </summary>
        public static string strExcGuidArgumentEmpty {
            get {
                return ResourceManager.GetString("strExcGuidArgumentEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Argumente enthalten keine gültigen PlugIn Menüeintragsdaten. ähnelt.
        /// </summary>
        public static string strExcPlugInMenuEntryInvalid {
            get {
                return ResourceManager.GetString("strExcPlugInMenuEntryInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Argumente enthalten keine gültigen Symbolleistenwerkzeugdaten. ähnelt.
        /// </summary>
        public static string strExcToolbarToolsDataInvalid {
            get {
                return ResourceManager.GetString("strExcToolbarToolsDataInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Argumente enthalten keine gültigen Werkzeuge Daten. ähnelt.
        /// </summary>
        public static string strExcToolsDataInvalid {
            get {
                return ResourceManager.GetString("strExcToolsDataInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verlängerungslänge ähnelt.
        /// </summary>
        public static string strExtensionLength {
            get {
                return ResourceManager.GetString("strExtensionLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Füllungseigenschaften ähnelt.
        /// </summary>
        public static string strFillProperties {
            get {
                return ResourceManager.GetString("strFillProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folien ähnelt.
        /// </summary>
        public static string strFoilGenitive {
            get {
                return ResourceManager.GetString("strFoilGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folien ähnelt.
        /// </summary>
        public static string strFoilPlural {
            get {
                return ResourceManager.GetString("strFoilPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Weitere Folie ähnelt.
        /// </summary>
        public static string strFoilShellName {
            get {
                return ResourceManager.GetString("strFoilShellName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folie ähnelt.
        /// </summary>
        public static string strFoilSingular {
            get {
                return ResourceManager.GetString("strFoilSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorderansicht ähnelt.
        /// </summary>
        public static string strFrontView {
            get {
                return ResourceManager.GetString("strFrontView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messung ähnelt.
        /// </summary>
        public static string strFullMeasurementSingular {
            get {
                return ResourceManager.GetString("strFullMeasurementSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CompuServe Grafikinterchangeformat ähnelt.
        /// </summary>
        public static string strGif {
            get {
                return ResourceManager.GetString("strGif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grafische Ansicht ähnelt.
        /// </summary>
        public static string strGraphicsView {
            get {
                return ResourceManager.GetString("strGraphicsView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rasterrechteck ähnelt.
        /// </summary>
        public static string strGridRect {
            get {
                return ResourceManager.GetString("strGridRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rasterbegrenzung ändern ähnelt.
        /// </summary>
        public static string strGridUndoText {
            get {
                return ResourceManager.GetString("strGridUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektgruppieren... ähnelt.
        /// </summary>
        public static string strGroupObjects {
            get {
                return ResourceManager.GetString("strGroupObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Führungslinienelement ähnelt.
        /// </summary>
        public static string strGuideElement {
            get {
                return ResourceManager.GetString("strGuideElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie die nächste Linie, auf die sich die Führungslinie beziehen soll. ähnelt.
        /// </summary>
        public static string strGuideEnterEdge {
            get {
                return ResourceManager.GetString("strGuideEnterEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie die Ebene, auf die sich die Führungslinie beziehen soll. ähnelt.
        /// </summary>
        public static string strGuideEnterPlane {
            get {
                return ResourceManager.GetString("strGuideEnterPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den ersten Punkt der Führungslinie. ähnelt.
        /// </summary>
        public static string strGuideEnterPoint1 {
            get {
                return ResourceManager.GetString("strGuideEnterPoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den zweiten Punkt der Führungslinie. ähnelt.
        /// </summary>
        public static string strGuideEnterPoint2 {
            get {
                return ResourceManager.GetString("strGuideEnterPoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Länge der Führungslinie ähnelt.
        /// </summary>
        public static string strGuideLength {
            get {
                return ResourceManager.GetString("strGuideLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Führungslinie ähnelt.
        /// </summary>
        public static string strGuideLine {
            get {
                return ResourceManager.GetString("strGuideLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Parallele Führungslinien ähnelt.
        /// </summary>
        public static string strGuideLineParallel {
            get {
                return ResourceManager.GetString("strGuideLineParallel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Führungslinieneigenschaften ähnelt.
        /// </summary>
        public static string strGuideLineProperties {
            get {
                return ResourceManager.GetString("strGuideLineProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Versatz ähnelt.
        /// </summary>
        public static string strGuideOffset {
            get {
                return ResourceManager.GetString("strGuideOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Platziere die Führungslinie. ähnelt.
        /// </summary>
        public static string strGuidePlaceLine {
            get {
                return ResourceManager.GetString("strGuidePlaceLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Führungslinien ähnelt.
        /// </summary>
        public static string strGuides {
            get {
                return ResourceManager.GetString("strGuides", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die W_Führungslinien ähnelt.
        /// </summary>
        public static string strGuides3D {
            get {
                return ResourceManager.GetString("strGuides3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Führungslinientyp ähnelt.
        /// </summary>
        public static string strGuideType {
            get {
                return ResourceManager.GetString("strGuideType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Höhe ähnelt.
        /// </summary>
        public static string strHeight {
            get {
                return ResourceManager.GetString("strHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Füllhinweise ähnelt.
        /// </summary>
        public static string strHeightFillProperties {
            get {
                return ResourceManager.GetString("strHeightFillProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die um das Objekt zu bearbeiten, wechseln Sie durch Klick in den letzten Objektfolien. ähnelt.
        /// </summary>
        public static string strHintActivateFoilIn3D {
            get {
                return ResourceManager.GetString("strHintActivateFoilIn3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hypertext (*.htm, *.html) ähnelt.
        /// </summary>
        public static string strHTMLFileDescription {
            get {
                return ResourceManager.GetString("strHTMLFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bild ähnelt.
        /// </summary>
        public static string strImageGenitive {
            get {
                return ResourceManager.GetString("strImageGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bilder ähnelt.
        /// </summary>
        public static string strImagePlural {
            get {
                return ResourceManager.GetString("strImagePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bild ähnelt.
        /// </summary>
        public static string strImageProps {
            get {
                return ResourceManager.GetString("strImageProps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bilder ähnelt.
        /// </summary>
        public static string strImages {
            get {
                return ResourceManager.GetString("strImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bild ähnelt.
        /// </summary>
        public static string strImageSingular {
            get {
                return ResourceManager.GetString("strImageSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Innerer Abstand ähnelt.
        /// </summary>
        public static string strInnerDistance {
            get {
                return ResourceManager.GetString("strInnerDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objekt spiegeln beim Einfügen ähnelt.
        /// </summary>
        public static string strInsertMirroredObject {
            get {
                return ResourceManager.GetString("strInsertMirroredObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfg-Taste ähnelt.
        /// </summary>
        public static string strINSLocalized {
            get {
                return ResourceManager.GetString("strINSLocalized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ungültige Mailadreesse ähnelt.
        /// </summary>
        public static string strInvalidMail {
            get {
                return ResourceManager.GetString("strInvalidMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JPG-Format ähnelt.
        /// </summary>
        public static string strJpg {
            get {
                return ResourceManager.GetString("strJpg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Seitenverhältnis erhalten ähnelt.
        /// </summary>
        public static string strKeepAspectRatio {
            get {
                return ResourceManager.GetString("strKeepAspectRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Breite behalten ähnelt.
        /// </summary>
        public static string strKeepWidth {
            get {
                return ResourceManager.GetString("strKeepWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezeichnung -> Eintrag -> Beschreibung ähnelt.
        /// </summary>
        public static string strLabelAutoItemDescription {
            get {
                return ResourceManager.GetString("strLabelAutoItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezeichnung -> Eintrag -> Text ähnelt.
        /// </summary>
        public static string strLabelAutoItemText {
            get {
                return ResourceManager.GetString("strLabelAutoItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezeichnung -> Freier Eintrag -> Text ähnelt.
        /// </summary>
        public static string strLabelFreeItemText {
            get {
                return ResourceManager.GetString("strLabelFreeItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezeichnung -> Beschreibung ähnelt.
        /// </summary>
        public static string strLabelItemDescription {
            get {
                return ResourceManager.GetString("strLabelItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezeichnung -> Text ähnelt.
        /// </summary>
        public static string strLabelItemText {
            get {
                return ResourceManager.GetString("strLabelItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trennzeichen ähnelt.
        /// </summary>
        public static string strLabelSeparator {
            get {
                return ResourceManager.GetString("strLabelSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beschreibung anzeigen ähnelt.
        /// </summary>
        public static string strLabelShowItemDescription {
            get {
                return ResourceManager.GetString("strLabelShowItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text anzeigen ähnelt.
        /// </summary>
        public static string strLabelShowItemText {
            get {
                return ResourceManager.GetString("strLabelShowItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trennzeichen anzeigen ähnelt.
        /// </summary>
        public static string strLabelShowSeparator {
            get {
                return ResourceManager.GetString("strLabelShowSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beschriftungstyp ähnelt.
        /// </summary>
        public static string strLabelType {
            get {
                return ResourceManager.GetString("strLabelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Länge ähnelt.
        /// </summary>
        public static string strLength {
            get {
                return ResourceManager.GetString("strLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Problem mit der Lizenz. Versuchen Sie die Anwendung erneut zu starten. ähnelt.
        /// </summary>
        public static string strLicenseFailure {
            get {
                return ResourceManager.GetString("strLicenseFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die License Files (*.lic)|*.lic ähnelt.
        /// </summary>
        public static string strLicenseFileFilter {
            get {
                return ResourceManager.GetString("strLicenseFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge mit der Hilfe zur Lizenzaktivierung.
        /// </summary>
        public static string strLicenseHelp {
            get {
                return ResourceManager.GetString("strLicenseHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für die E-Mail-Adresse der Lizenzaktivierung.
        /// </summary>
        public static string strLicenseMail {
            get {
                return ResourceManager.GetString("strLicenseMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für den Betreff der Lizenzaktivierungsmail.
        /// </summary>
        public static string strLicenseMailSubject {
            get {
                return ResourceManager.GetString("strLicenseMailSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Problem mit den Zugangscodes.&lt;br&gt;Die eingegebenen Daten sind unvollständig. ähnelt.
        /// </summary>
        public static string strLicenseOrderNumberFailure {
            get {
                return ResourceManager.GetString("strLicenseOrderNumberFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Lizenz wurde erfolgreich aktiviert. Versuchen Sie die Anwendung neu zu starten. ähnelt.
        /// </summary>
        public static string strLicenseSuccess {
            get {
                return ResourceManager.GetString("strLicenseSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Lizenz wurde erfolgreich aktiviert. &lt;br&gt;CADXL 13 kann nun ohne Einschränkungen getestet werden. ähnelt.
        /// </summary>
        public static string strLicenseSuccessAmadeoCADXL {
            get {
                return ResourceManager.GetString("strLicenseSuccessAmadeoCADXL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Lizenz wurde erfolgreich aktiviert. &lt;br&gt;ArchitekturCAD-PLUS 13 kann nun ohne Einschränkungen getestet werden. ähnelt.
        /// </summary>
        public static string strLicenseSuccessArchitekturCAD {
            get {
                return ResourceManager.GetString("strLicenseSuccessArchitekturCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Problem mit der Lizenz.&lt;br&gt;Die Lizenzinformationen gehören nicht zu dieser Anwendung. ähnelt.
        /// </summary>
        public static string strLicenseWrongAppID {
            get {
                return ResourceManager.GetString("strLicenseWrongAppID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Problem mit der Lizenz.&lt;br&gt;Die Zugangscodes sind falsch. ähnelt.
        /// </summary>
        public static string strLicenseWrongSerial {
            get {
                return ResourceManager.GetString("strLicenseWrongSerial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die License Files (*.lic)|*.lic ähnelt.
        /// </summary>
        public static string strLicensingFileFilter {
            get {
                return ResourceManager.GetString("strLicensingFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linie ähnelt.
        /// </summary>
        public static string strLineGenitive {
            get {
                return ResourceManager.GetString("strLineGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linienzug ähnelt.
        /// </summary>
        public static string strLinePath {
            get {
                return ResourceManager.GetString("strLinePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linien ähnelt.
        /// </summary>
        public static string strLinePlural {
            get {
                return ResourceManager.GetString("strLinePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linieneigenschaften ähnelt.
        /// </summary>
        public static string strLineProperties {
            get {
                return ResourceManager.GetString("strLineProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linie ähnelt.
        /// </summary>
        public static string strLineSingular {
            get {
                return ResourceManager.GetString("strLineSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EMail ähnelt.
        /// </summary>
        public static string strMailUserEmail {
            get {
                return ResourceManager.GetString("strMailUserEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Telefon ähnelt.
        /// </summary>
        public static string strMailUserNumber {
            get {
                return ResourceManager.GetString("strMailUserNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Randlänge ähnelt.
        /// </summary>
        public static string strMarginLength {
            get {
                return ResourceManager.GetString("strMarginLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linienzugeigenschaften ähnelt.
        /// </summary>
        public static string strMarginLineProperties {
            get {
                return ResourceManager.GetString("strMarginLineProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linientyp ähnelt.
        /// </summary>
        public static string strMarginStyle {
            get {
                return ResourceManager.GetString("strMarginStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Markierungseigenschaften ähnelt.
        /// </summary>
        public static string strMarkerProperties {
            get {
                return ResourceManager.GetString("strMarkerProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Material ähnelt.
        /// </summary>
        public static string strMaterial {
            get {
                return ResourceManager.GetString("strMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Materialien-Einstellungen ähnelt.
        /// </summary>
        public static string strMaterialDialogTitle {
            get {
                return ResourceManager.GetString("strMaterialDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximale Anzahl an Führungslinien für 2D erreicht. ähnelt.
        /// </summary>
        public static string strMaxGuideLines {
            get {
                return ResourceManager.GetString("strMaxGuideLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messung ähnelt.
        /// </summary>
        public static string strMeasure {
            get {
                return ResourceManager.GetString("strMeasure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messung in 3D ähnelt.
        /// </summary>
        public static string strMeasure3D {
            get {
                return ResourceManager.GetString("strMeasure3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Messung ähnelt.
        /// </summary>
        public static string strMeasure3DGenitive {
            get {
                return ResourceManager.GetString("strMeasure3DGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Messungen ähnelt.
        /// </summary>
        public static string strMeasure3DPlural {
            get {
                return ResourceManager.GetString("strMeasure3DPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Messung ähnelt.
        /// </summary>
        public static string strMeasure3DSingular {
            get {
                return ResourceManager.GetString("strMeasure3DSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Flächen ähnelt.
        /// </summary>
        public static string strMeasureArea {
            get {
                return ResourceManager.GetString("strMeasureArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messungsabschnitte zusammenführern ähnelt.
        /// </summary>
        public static string strMeasureFlags {
            get {
                return ResourceManager.GetString("strMeasureFlags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Messung ähnelt.
        /// </summary>
        public static string strMeasureGenitive {
            get {
                return ResourceManager.GetString("strMeasureGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messsungshöhe 1 ähnelt.
        /// </summary>
        public static string strMeasureHeight1 {
            get {
                return ResourceManager.GetString("strMeasureHeight1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messungshöhe 2 ähnelt.
        /// </summary>
        public static string strMeasureHeight2 {
            get {
                return ResourceManager.GetString("strMeasureHeight2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messlinien ähnelt.
        /// </summary>
        public static string strMeasurelines {
            get {
                return ResourceManager.GetString("strMeasurelines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messspunkt 1 ähnelt.
        /// </summary>
        public static string strMeasurementPoint1 {
            get {
                return ResourceManager.GetString("strMeasurementPoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messspunkt 2 ähnelt.
        /// </summary>
        public static string strMeasurementPoint2 {
            get {
                return ResourceManager.GetString("strMeasurementPoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messspunkt 3 ähnelt.
        /// </summary>
        public static string strMeasurementPoint3 {
            get {
                return ResourceManager.GetString("strMeasurementPoint3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messspunkt 4 ähnelt.
        /// </summary>
        public static string strMeasurementPoint4 {
            get {
                return ResourceManager.GetString("strMeasurementPoint4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messspunkte ähnelt.
        /// </summary>
        public static string strMeasurementPoints {
            get {
                return ResourceManager.GetString("strMeasurementPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messungen ähnelt.
        /// </summary>
        public static string strMeasurePlural {
            get {
                return ResourceManager.GetString("strMeasurePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messungen ähnelt.
        /// </summary>
        public static string strMeasures {
            get {
                return ResourceManager.GetString("strMeasures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messung ähnelt.
        /// </summary>
        public static string strMeasureSingular {
            get {
                return ResourceManager.GetString("strMeasureSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messungstextbeschriftung ähnelt.
        /// </summary>
        public static string strMeasureTextGenitive {
            get {
                return ResourceManager.GetString("strMeasureTextGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textbeschriftungen ähnelt.
        /// </summary>
        public static string strMeasureTextPlural {
            get {
                return ResourceManager.GetString("strMeasureTextPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messungswinkeltool ähnelt.
        /// </summary>
        public static string strMeasureTextSingular {
            get {
                return ResourceManager.GetString("strMeasureTextSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den nächsten Referenzpunkt an oder geben Sie ihn in das Koordinateneingabefeld ein. ähnelt.
        /// </summary>
        public static string strMeasureToolAngle {
            get {
                return ResourceManager.GetString("strMeasureToolAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maßeinheit ähnelt.
        /// </summary>
        public static string strMeasureUnit {
            get {
                return ResourceManager.GetString("strMeasureUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vermessung ähnelt.
        /// </summary>
        public static string strMeasuring {
            get {
                return ResourceManager.GetString("strMeasuring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektform ähnelt.
        /// </summary>
        public static string strMeshObjectDepth {
            get {
                return ResourceManager.GetString("strMeshObjectDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektdimension ähnelt.
        /// </summary>
        public static string strMeshObjectDimensions {
            get {
                return ResourceManager.GetString("strMeshObjectDimensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ablagemodus ähnelt.
        /// </summary>
        public static string strMeshObjectDropMode {
            get {
                return ResourceManager.GetString("strMeshObjectDropMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ersatzobjekts ähnelt.
        /// </summary>
        public static string strMeshObjectGenitive {
            get {
                return ResourceManager.GetString("strMeshObjectGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objekthöhe ähnelt.
        /// </summary>
        public static string strMeshObjectHeight {
            get {
                return ResourceManager.GetString("strMeshObjectHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bodenhöhe des Objekts ähnelt.
        /// </summary>
        public static string strMeshObjectHeightFloor {
            get {
                return ResourceManager.GetString("strMeshObjectHeightFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Materialien ähnelt.
        /// </summary>
        public static string strMeshObjectMaterials {
            get {
                return ResourceManager.GetString("strMeshObjectMaterials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ersatzobjekt ähnelt.
        /// </summary>
        public static string strMeshObjectPlural {
            get {
                return ResourceManager.GetString("strMeshObjectPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ersatzobjekte ähnelt.
        /// </summary>
        public static string strMeshObjects {
            get {
                return ResourceManager.GetString("strMeshObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ersatzobjekt ähnelt.
        /// </summary>
        public static string strMeshObjectSingular {
            get {
                return ResourceManager.GetString("strMeshObjectSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektbreite ähnelt.
        /// </summary>
        public static string strMeshObjectWidth {
            get {
                return ResourceManager.GetString("strMeshObjectWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gespiegelt ähnelt.
        /// </summary>
        public static string strMirrorObject {
            get {
                return ResourceManager.GetString("strMirrorObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl spiegeln... ähnelt.
        /// </summary>
        public static string strMirrorSelection {
            get {
                return ResourceManager.GetString("strMirrorSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehlende Dateien ähnelt.
        /// </summary>
        public static string strMissingFilesTitle {
            get {
                return ResourceManager.GetString("strMissingFilesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eingabepunkt verschieben ähnelt.
        /// </summary>
        public static string strMoveInputPoint {
            get {
                return ResourceManager.GetString("strMoveInputPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Numerisch... ähnelt.
        /// </summary>
        public static string strMoveNumeric {
            get {
                return ResourceManager.GetString("strMoveNumeric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachkopie... ähnelt.
        /// </summary>
        public static string strMultiCopy {
            get {
                return ResourceManager.GetString("strMultiCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den Startpunkt für Mehrfachführungslinien. ähnelt.
        /// </summary>
        public static string strMultiGuidesStartPoint {
            get {
                return ResourceManager.GetString("strMultiGuidesStartPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachlinie ähnelt.
        /// </summary>
        public static string strMultiLinesGenitive {
            get {
                return ResourceManager.GetString("strMultiLinesGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachlinien ähnelt.
        /// </summary>
        public static string strMultiLinesPlural {
            get {
                return ResourceManager.GetString("strMultiLinesPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachlinie ähnelt.
        /// </summary>
        public static string strMultiLinesSingular {
            get {
                return ResourceManager.GetString("strMultiLinesSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachlängenelement-Anzeigeoptionen ähnelt.
        /// </summary>
        public static string strMultiMeasureDisplayOptions {
            get {
                return ResourceManager.GetString("strMultiMeasureDisplayOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrfachauswahl ähnelt.
        /// </summary>
        public static string strMultiSelectionDialogTitle {
            get {
                return ResourceManager.GetString("strMultiSelectionDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue Addons verfügbar ähnelt.
        /// </summary>
        public static string strNewAddOnsAvailableTitle {
            get {
                return ResourceManager.GetString("strNewAddOnsAvailableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es sind neue Komponenten verfügbar. Sollen diese jetzt installiert werden? ähnelt.
        /// </summary>
        public static string strNewComponentsAvailableHint {
            get {
                return ResourceManager.GetString("strNewComponentsAvailableHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ##&apos;{0}&apos;&lt;newline/&gt;    Anzeigename : {1}&lt;newline/&gt;    Typ : {2}&lt;newline/&gt;    Version: {3}&lt;newline/&gt; ähnelt.
        /// </summary>
        public static string strNewComponentsAvailableText {
            get {
                return ResourceManager.GetString("strNewComponentsAvailableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es wurden neue Version von {0} gefunden. Die einzelnen Versionen sind nachfolgend aufgelistet. Sollen diese jetzt installiert werden? ähnelt.
        /// </summary>
        public static string strNewDownloadsInstallableHint {
            get {
                return ResourceManager.GetString("strNewDownloadsInstallableHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es wurden neue Version von {0} gefunden. Die einzelnen Versionen sind nachfolgend aufgelistet. ähnelt.
        /// </summary>
        public static string strNewDownloadsInstallableHintNoShutDown {
            get {
                return ResourceManager.GetString("strNewDownloadsInstallableHintNoShutDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue installierbare Downloads gefunden ähnelt.
        /// </summary>
        public static string strNewDownloadsInstallableTitle {
            get {
                return ResourceManager.GetString("strNewDownloadsInstallableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue Führungslinie ähnelt.
        /// </summary>
        public static string strNewGuideLine {
            get {
                return ResourceManager.GetString("strNewGuideLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue installierbare PlugIns gefunden ähnelt.
        /// </summary>
        public static string strNewPlugInsAvailableTitle {
            get {
                return ResourceManager.GetString("strNewPlugInsAvailableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue installierbare Updates gefunden ähnelt.
        /// </summary>
        public static string strNewUpdatesAvailableTitle {
            get {
                return ResourceManager.GetString("strNewUpdatesAvailableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nächste Führungslinie ähnelt.
        /// </summary>
        public static string strNextGuideLine {
            get {
                return ResourceManager.GetString("strNextGuideLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kein Material ähnelt.
        /// </summary>
        public static string strNoMat {
            get {
                return ResourceManager.GetString("strNoMat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nordzeiger ähnelt.
        /// </summary>
        public static string strNorthArrowGenitive {
            get {
                return ResourceManager.GetString("strNorthArrowGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nordzeiger ähnelt.
        /// </summary>
        public static string strNorthArrowPlural {
            get {
                return ResourceManager.GetString("strNorthArrowPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nordzeiger ähnelt.
        /// </summary>
        public static string strNorthArrowSingular {
            get {
                return ResourceManager.GetString("strNorthArrowSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektgruppen ähnelt.
        /// </summary>
        public static string strObjectGroupPlural {
            get {
                return ResourceManager.GetString("strObjectGroupPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektgruppe ähnelt.
        /// </summary>
        public static string strObjectGroupSingular {
            get {
                return ResourceManager.GetString("strObjectGroupSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektgruppen Schreiber  ähnelt.
        /// </summary>
        public static string strObjectGroupWriter {
            get {
                return ResourceManager.GetString("strObjectGroupWriter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektinformationen ähnelt.
        /// </summary>
        public static string strObjectInfo {
            get {
                return ResourceManager.GetString("strObjectInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle ähnelt.
        /// </summary>
        public static string strObjectScopeAllFoils {
            get {
                return ResourceManager.GetString("strObjectScopeAllFoils", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gewählte ähnelt.
        /// </summary>
        public static string strObjectScopeChosenFoils {
            get {
                return ResourceManager.GetString("strObjectScopeChosenFoils", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nur aktive ähnelt.
        /// </summary>
        public static string strObjectScopeOneFoil {
            get {
                return ResourceManager.GetString("strObjectScopeOneFoil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle ähnelt.
        /// </summary>
        public static string strObjectTypesAll {
            get {
                return ResourceManager.GetString("strObjectTypesAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gewählte ähnelt.
        /// </summary>
        public static string strObjectTypesChosen {
            get {
                return ResourceManager.GetString("strObjectTypesChosen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine ähnelt.
        /// </summary>
        public static string strObjectTypesNone {
            get {
                return ResourceManager.GetString("strObjectTypesNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verschiebung ähnelt.
        /// </summary>
        public static string strOffsetInput {
            get {
                return ResourceManager.GetString("strOffsetInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ursprung ähnelt.
        /// </summary>
        public static string strOrigin {
            get {
                return ResourceManager.GetString("strOrigin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datei überschreiben? ähnelt.
        /// </summary>
        public static string strOverWriteFileTitle {
            get {
                return ResourceManager.GetString("strOverWriteFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansicht überschreiben? ähnelt.
        /// </summary>
        public static string strOverWriteViewPoint {
            get {
                return ResourceManager.GetString("strOverWriteViewPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Seite einrichten ähnelt.
        /// </summary>
        public static string strPageSetupTitle {
            get {
                return ResourceManager.GetString("strPageSetupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfügen ähnelt.
        /// </summary>
        public static string strPaste {
            get {
                return ResourceManager.GetString("strPaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PDF (*.pdf) ähnelt.
        /// </summary>
        public static string strPDFFileDescription {
            get {
                return ResourceManager.GetString("strPDFFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Perspektivische Ansicht ähnelt.
        /// </summary>
        public static string strPerspectiveView {
            get {
                return ResourceManager.GetString("strPerspectiveView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Platzieren der Blickposition ähnelt.
        /// </summary>
        public static string strPlacingPOV {
            get {
                return ResourceManager.GetString("strPlacingPOV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Laden des PlugIns &apos;{0}&apos; fehlgeschlagen. ähnelt.
        /// </summary>
        public static string strPlugInLoadFailed {
            get {
                return ResourceManager.GetString("strPlugInLoadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler im PlugIn ähnelt.
        /// </summary>
        public static string strPlugInLoadFailedCaption {
            get {
                return ResourceManager.GetString("strPlugInLoadFailedCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkzeichnungstyp ähnelt.
        /// </summary>
        public static string strPointDrawingType {
            get {
                return ResourceManager.GetString("strPointDrawingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punktes ähnelt.
        /// </summary>
        public static string strPointGenitive {
            get {
                return ResourceManager.GetString("strPointGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkte ähnelt.
        /// </summary>
        public static string strPointPlural {
            get {
                return ResourceManager.GetString("strPointPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkt ähnelt.
        /// </summary>
        public static string strPointSingular {
            get {
                return ResourceManager.GetString("strPointSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punktzeichnungsgröße ähnelt.
        /// </summary>
        public static string strPointSize {
            get {
                return ResourceManager.GetString("strPointSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Polylinienzug ähnelt.
        /// </summary>
        public static string strPol2D {
            get {
                return ResourceManager.GetString("strPol2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AusnahmePolygonlinien ähnelt.
        /// </summary>
        public static string strPolyExGenitive {
            get {
                return ResourceManager.GetString("strPolyExGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AusnahmePolylinienzug ähnelt.
        /// </summary>
        public static string strPolyExPlural {
            get {
                return ResourceManager.GetString("strPolyExPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AusnahmePolygonlinie ähnelt.
        /// </summary>
        public static string strPolyExSingular {
            get {
                return ResourceManager.GetString("strPolyExSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Polygonlinie ähnelt.
        /// </summary>
        public static string strPolyGenitive {
            get {
                return ResourceManager.GetString("strPolyGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Polylinienzüge ähnelt.
        /// </summary>
        public static string strPolyListGenitive {
            get {
                return ResourceManager.GetString("strPolyListGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Polylinienzug-Listen ähnelt.
        /// </summary>
        public static string strPolyListPlural {
            get {
                return ResourceManager.GetString("strPolyListPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Polylinienzugliste ähnelt.
        /// </summary>
        public static string strPolyListSingular {
            get {
                return ResourceManager.GetString("strPolyListSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Polygonlinie ähnelt.
        /// </summary>
        public static string strPolyPlural {
            get {
                return ResourceManager.GetString("strPolyPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Polylinienzug ähnelt.
        /// </summary>
        public static string strPolySingular {
            get {
                return ResourceManager.GetString("strPolySingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kreis ähnelt.
        /// </summary>
        public static string strPosLabelTypeCircle {
            get {
                return ResourceManager.GetString("strPosLabelTypeCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechteck ähnelt.
        /// </summary>
        public static string strPosLabelTypeRect {
            get {
                return ResourceManager.GetString("strPosLabelTypeRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abgerundet ähnelt.
        /// </summary>
        public static string strPosLabelTypeRoundBox {
            get {
                return ResourceManager.GetString("strPosLabelTypeRoundBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der ausgewählte Ausschnitt ist gößer als der Papierausschnitt. ähnelt.
        /// </summary>
        public static string strPrintAreaExceed {
            get {
                return ResourceManager.GetString("strPrintAreaExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Druckbereich überschritten ähnelt.
        /// </summary>
        public static string strPrintAreaExceedCaption {
            get {
                return ResourceManager.GetString("strPrintAreaExceedCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Druckbereich beginnt am unteren Rand des Blattes, oben bleibt eine Lücke. ähnelt.
        /// </summary>
        public static string strPrintModelContent {
            get {
                return ResourceManager.GetString("strPrintModelContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Druckbereich ähnelt.
        /// </summary>
        public static string strPrintModelContentCaption {
            get {
                return ResourceManager.GetString("strPrintModelContentCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Druckvorschau ähnelt.
        /// </summary>
        public static string strPrintPreview {
            get {
                return ResourceManager.GetString("strPrintPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Druckfolge ähnelt.
        /// </summary>
        public static string strPrintSequence {
            get {
                return ResourceManager.GetString("strPrintSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Projektdateien (*.cnv) ähnelt.
        /// </summary>
        public static string strProjectFileDescription {
            get {
                return ResourceManager.GetString("strProjectFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string strProjectName {
            get {
                return ResourceManager.GetString("strProjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Eigenschaften ähnelt.
        /// </summary>
        public static string strProps2D {
            get {
                return ResourceManager.GetString("strProps2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Raycasting wurde unterbrochen ähnelt.
        /// </summary>
        public static string strRayCanceled {
            get {
                return ResourceManager.GetString("strRayCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Raycasting ist abgeschlossen ähnelt.
        /// </summary>
        public static string strRayDone {
            get {
                return ResourceManager.GetString("strRayDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fortschritt ähnelt.
        /// </summary>
        public static string strRayProgress {
            get {
                return ResourceManager.GetString("strRayProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lizenz wählen ähnelt.
        /// </summary>
        public static string strReadLicense {
            get {
                return ResourceManager.GetString("strReadLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechtecks ähnelt.
        /// </summary>
        public static string strRectGenitive {
            get {
                return ResourceManager.GetString("strRectGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechtecke ähnelt.
        /// </summary>
        public static string strRectPlural {
            get {
                return ResourceManager.GetString("strRectPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechteck ähnelt.
        /// </summary>
        public static string strRectSingular {
            get {
                return ResourceManager.GetString("strRectSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Referenzpunkt ähnelt.
        /// </summary>
        public static string strReferencePoint {
            get {
                return ResourceManager.GetString("strReferencePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Referenzwerte: ähnelt.
        /// </summary>
        public static string strReferenceValues {
            get {
                return ResourceManager.GetString("strReferenceValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die registriert ähnelt.
        /// </summary>
        public static string strRegistered {
            get {
                return ResourceManager.GetString("strRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einstellungen der Raycasting-Bibliothek ähnelt.
        /// </summary>
        public static string strRenderHandlerDialogTitle {
            get {
                return ResourceManager.GetString("strRenderHandlerDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rendern ähnelt.
        /// </summary>
        public static string strRenderPictures {
            get {
                return ResourceManager.GetString("strRenderPictures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ziel Material ähnelt.
        /// </summary>
        public static string strReplaceMaterial {
            get {
                return ResourceManager.GetString("strReplaceMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbol ersetzen ähnelt.
        /// </summary>
        public static string strReplaceSymbolChunk {
            get {
                return ResourceManager.GetString("strReplaceSymbolChunk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ziel Textur ähnelt.
        /// </summary>
        public static string strReplaceTexture {
            get {
                return ResourceManager.GetString("strReplaceTexture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ecken verschleifen ähnelt.
        /// </summary>
        public static string strRoundEdges {
            get {
                return ResourceManager.GetString("strRoundEdges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hochgerundete Eigenschaften ähnelt.
        /// </summary>
        public static string strRoundedProps {
            get {
                return ResourceManager.GetString("strRoundedProps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Runden der letzten Nachkommastelle ähnelt.
        /// </summary>
        public static string strRoundLastPlace05 {
            get {
                return ResourceManager.GetString("strRoundLastPlace05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rich-Text (*.rtf) ähnelt.
        /// </summary>
        public static string strRTFFileDescription {
            get {
                return ResourceManager.GetString("strRTFFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Ansicht enthält geänderte Daten, möchten Sie diese sichern? ähnelt.
        /// </summary>
        public static string strSaveDocumentChanges {
            get {
                return ResourceManager.GetString("strSaveDocumentChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichern der Objektgruppe ähnelt.
        /// </summary>
        public static string strSaveGroup {
            get {
                return ResourceManager.GetString("strSaveGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichern des Symbols ähnelt.
        /// </summary>
        public static string strSaveSymbol {
            get {
                return ResourceManager.GetString("strSaveSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dieser Wert gibt den Anzeigemaßstab in den 2D-Ansichten in Relation zu den Papiermaßstäben an. ähnelt.
        /// </summary>
        public static string strScaleDescription {
            get {
                return ResourceManager.GetString("strScaleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Basis Skalierung ähnelt.
        /// </summary>
        public static string strScaleTitle {
            get {
                return ResourceManager.GetString("strScaleTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehlende Dateien suchen ähnelt.
        /// </summary>
        public static string strSearchFilesTitle {
            get {
                return ResourceManager.GetString("strSearchFilesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt ähnelt.
        /// </summary>
        public static string strSectionSingular {
            get {
                return ResourceManager.GetString("strSectionSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt Symbole ähnelt.
        /// </summary>
        public static string strSectionSymbols {
            get {
                return ResourceManager.GetString("strSectionSymbols", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textbeschriftungen am Schnitt ähnelt.
        /// </summary>
        public static string strSectionTextGenitive {
            get {
                return ResourceManager.GetString("strSectionTextGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt-Textbeschriftungen ähnelt.
        /// </summary>
        public static string strSectionTextPlural {
            get {
                return ResourceManager.GetString("strSectionTextPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textbeschriftungen am Schnitt ähnelt.
        /// </summary>
        public static string strSectionTextSingular {
            get {
                return ResourceManager.GetString("strSectionTextSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktivierungs Schnitt ähnelt.
        /// </summary>
        public static string strSectionViewActivate {
            get {
                return ResourceManager.GetString("strSectionViewActivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt ähnelt.
        /// </summary>
        public static string strSectionViewCreate {
            get {
                return ResourceManager.GetString("strSectionViewCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Segmente ähnelt.
        /// </summary>
        public static string strSegmentsCount {
            get {
                return ResourceManager.GetString("strSegmentsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zielmaterial auswählen ähnelt.
        /// </summary>
        public static string strSelectDestinationMaterial {
            get {
                return ResourceManager.GetString("strSelectDestinationMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zieltextur auswählen ähnelt.
        /// </summary>
        public static string strSelectDestinationTexture {
            get {
                return ResourceManager.GetString("strSelectDestinationTexture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zielmaterial auswählen ähnelt.
        /// </summary>
        public static string strSelectEditMaterial {
            get {
                return ResourceManager.GetString("strSelectEditMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl ähnelt.
        /// </summary>
        public static string strSelection {
            get {
                return ResourceManager.GetString("strSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ursprungsmaterial auswählen ähnelt.
        /// </summary>
        public static string strSelectSourceMaterial {
            get {
                return ResourceManager.GetString("strSelectSourceMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ursprungstextur auswählen ähnelt.
        /// </summary>
        public static string strSelectSourceTexture {
            get {
                return ResourceManager.GetString("strSelectSourceTexture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trennen in Grundobjekt ähnelt.
        /// </summary>
        public static string strSeparateToBaseObjects {
            get {
                return ResourceManager.GetString("strSeparateToBaseObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitsegmenten ähnelt.
        /// </summary>
        public static string strSeparateToLineSegments {
            get {
                return ResourceManager.GetString("strSeparateToLineSegments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zerlegen in Einzelmessungen ähnelt.
        /// </summary>
        public static string strSeparateToSingleMeasures {
            get {
                return ResourceManager.GetString("strSeparateToSingleMeasures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sollen diese bei Programmende installiert werden? ähnelt.
        /// </summary>
        public static string strShowUpdateStatusHint {
            get {
                return ResourceManager.GetString("strShowUpdateStatusHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ##&apos;{0}&apos;&lt;newline/&gt;    Anzeigename : {1}&lt;newline/&gt;    Typ : {2}&lt;newline/&gt;    Version: {3}&lt;newline/&gt; ähnelt.
        /// </summary>
        public static string strShowUpdateStatusText {
            get {
                return ResourceManager.GetString("strShowUpdateStatusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sichere Downloads gefunden ähnelt.
        /// </summary>
        public static string strShowUpdateStatusTitle {
            get {
                return ResourceManager.GetString("strShowUpdateStatusTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den Referenzlinie ähnelt.
        /// </summary>
        public static string strStatusAngleReferenceLine {
            get {
                return ResourceManager.GetString("strStatusAngleReferenceLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den Zielwinkel ähnelt.
        /// </summary>
        public static string strStatusAngleTarget {
            get {
                return ResourceManager.GetString("strStatusAngleTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie das gewünschte Objekt. ähnelt.
        /// </summary>
        public static string strStatusChooseObject {
            get {
                return ResourceManager.GetString("strStatusChooseObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den 2. Punkt der Führungslinie, um die Platzierung für die Führungslinie zu beenden. ähnelt.
        /// </summary>
        public static string strStatusGuideLineOnePoint {
            get {
                return ResourceManager.GetString("strStatusGuideLineOnePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den zweiten Punkt der Führungslinie.&lt;br&gt;Die Angaben im Bearbeitungspanel gelten für die Berechnung der Parallelen. ähnelt.
        /// </summary>
        public static string strStatusGuideLineParallel {
            get {
                return ResourceManager.GetString("strStatusGuideLineParallel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie einen Punkt auf der Umkreislinie des Bogens. ähnelt.
        /// </summary>
        public static string strStatusHintArcEnterPoint {
            get {
                return ResourceManager.GetString("strStatusHintArcEnterPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den Mittelpunkt des Kreises. ähnelt.
        /// </summary>
        public static string strStatusHintCircleEnterCenter {
            get {
                return ResourceManager.GetString("strStatusHintCircleEnterCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den zweiten Punkt, der auf der Umkreislinie liegt. ähnelt.
        /// </summary>
        public static string strStatusHintCircleEnterPoint {
            get {
                return ResourceManager.GetString("strStatusHintCircleEnterPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie einen weiteren Endpunkt für die Ellipse. ähnelt.
        /// </summary>
        public static string strStatusHintEllipseEnterPoint {
            get {
                return ResourceManager.GetString("strStatusHintEllipseEnterPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie einen weiteren Endpunkt ein. ähnelt.
        /// </summary>
        public static string strStatusHintEndPoint {
            get {
                return ResourceManager.GetString("strStatusHintEndPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den Platzierungspunkt. ähnelt.
        /// </summary>
        public static string strStatusHintPlacementPoint {
            get {
                return ResourceManager.GetString("strStatusHintPlacementPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie den Punkt ein. ähnelt.
        /// </summary>
        public static string strStatusHintPoint {
            get {
                return ResourceManager.GetString("strStatusHintPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie den ersten bzw. nächsten Eckpunkt des Rechtecks ein. ähnelt.
        /// </summary>
        public static string strStatusHintPrintArea {
            get {
                return ResourceManager.GetString("strStatusHintPrintArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den Startpunkt des Rechtecks. ähnelt.
        /// </summary>
        public static string strStatusHintRectOneClick {
            get {
                return ResourceManager.GetString("strStatusHintRectOneClick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den 3. Eckpunkt des Rechtecks. ähnelt.
        /// </summary>
        public static string strStatusHintRectPoint1 {
            get {
                return ResourceManager.GetString("strStatusHintRectPoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den 2. Eckpunkt des Rechtecks ein. ähnelt.
        /// </summary>
        public static string strStatusHintRectPoint2 {
            get {
                return ResourceManager.GetString("strStatusHintRectPoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den 4. Eckpunkt an oder drücken Sie die &quot;Ctrl&quot;-Taste ein, um das Rechteck rechtwinklig zu erzeugen. ähnelt.
        /// </summary>
        public static string strStatusHintRectPoint3 {
            get {
                return ResourceManager.GetString("strStatusHintRectPoint3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie den Startpunkt ein. ähnelt.
        /// </summary>
        public static string strStatusHintStartPoint {
            get {
                return ResourceManager.GetString("strStatusHintStartPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den ersten Punkt. ähnelt.
        /// </summary>
        public static string strStatusHintTextLabelFirstPoint {
            get {
                return ResourceManager.GetString("strStatusHintTextLabelFirstPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den zweiten Punkt zur Parametrierung. ähnelt.
        /// </summary>
        public static string strStatusHintTextLabelSecondPoint {
            get {
                return ResourceManager.GetString("strStatusHintTextLabelSecondPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den Zielpunkt der Objektauswahl ähnelt.
        /// </summary>
        public static string strStatusMoveSelection {
            get {
                return ResourceManager.GetString("strStatusMoveSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie die Ausrichtungsebene ähnelt.
        /// </summary>
        public static string strStatusRelChoosePlane {
            get {
                return ResourceManager.GetString("strStatusRelChoosePlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie den Startpunkt zur Platzierung auf der Führungslinie ein. ähnelt.
        /// </summary>
        public static string strStatusRelPlaceDist {
            get {
                return ResourceManager.GetString("strStatusRelPlaceDist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie den Bezugspunkt ein. ähnelt.
        /// </summary>
        public static string strStatusRelPlaceOri {
            get {
                return ResourceManager.GetString("strStatusRelPlaceOri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen sie den Bezugspunkt für die Ausrichtung auf der Ebene. ähnelt.
        /// </summary>
        public static string strStatusRelPlaceOriDir {
            get {
                return ResourceManager.GetString("strStatusRelPlaceOriDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren sie die Änderungslinie um den Wert für &quot;E&quot; neu anzugeben. ähnelt.
        /// </summary>
        public static string strStatusReshapeDefineEdge {
            get {
                return ResourceManager.GetString("strStatusReshapeDefineEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren sie den neuen Punkt für &quot;E&quot;. ähnelt.
        /// </summary>
        public static string strStatusReshapeDefinePos {
            get {
                return ResourceManager.GetString("strStatusReshapeDefinePos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie das zu ändernde Objekt. ähnelt.
        /// </summary>
        public static string strStatusReshapeObject {
            get {
                return ResourceManager.GetString("strStatusReshapeObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den vorhandenen Punkt für &quot;P&quot;. ähnelt.
        /// </summary>
        public static string strStatusReshapeSelectPoint {
            get {
                return ResourceManager.GetString("strStatusReshapeSelectPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Simuliere Schattenwurf ähnelt.
        /// </summary>
        public static string strStatusShadowSim {
            get {
                return ResourceManager.GetString("strStatusShadowSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichern drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie den Zielwinkel. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolAngle {
            get {
                return ResourceManager.GetString("strStatusToolAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichern drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie den Bogen. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolArc {
            get {
                return ResourceManager.GetString("strStatusToolArc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie den Kreis. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolCenter {
            get {
                return ResourceManager.GetString("strStatusToolCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen sie die Drehebene. ähnelt.
        /// </summary>
        public static string strStatusToolChoosePlane {
            get {
                return ResourceManager.GetString("strStatusToolChoosePlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie das Polygon zur Bearbeitung. ähnelt.
        /// </summary>
        public static string strStatusToolChoosePoly {
            get {
                return ResourceManager.GetString("strStatusToolChoosePoly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie das 2D-Polygon zur Bearbeitung. ähnelt.
        /// </summary>
        public static string strStatusToolChoosePoly2D {
            get {
                return ResourceManager.GetString("strStatusToolChoosePoly2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichern drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie den Kreis. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolCircle {
            get {
                return ResourceManager.GetString("strStatusToolCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den 1. Punkt für den beweglichen Winkel der Führungslinie. ähnelt.
        /// </summary>
        public static string strStatusToolConstraintLinePoint1 {
            get {
                return ResourceManager.GetString("strStatusToolConstraintLinePoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den 2. Punkt für den beweglichen Winkel. ähnelt.
        /// </summary>
        public static string strStatusToolConstraintLinePoint2 {
            get {
                return ResourceManager.GetString("strStatusToolConstraintLinePoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den 2. Punkt der Strecke. ähnelt.
        /// </summary>
        public static string strStatusToolDistance {
            get {
                return ResourceManager.GetString("strStatusToolDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die (rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolDoneByEnter {
            get {
                return ResourceManager.GetString("strStatusToolDoneByEnter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie den übergeordneten Durchmesser der Ellipse. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolEllipse {
            get {
                return ResourceManager.GetString("strStatusToolEllipse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den 2. Punkt der Strecke. ähnelt.
        /// </summary>
        public static string strStatusToolHeight {
            get {
                return ResourceManager.GetString("strStatusToolHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie 1. Objekt für Schnittpunktberechnung. ähnelt.
        /// </summary>
        public static string strStatusToolIntersection1 {
            get {
                return ResourceManager.GetString("strStatusToolIntersection1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie 2. Objekt für Schnittpunktberechnung. ähnelt.
        /// </summary>
        public static string strStatusToolIntersection2 {
            get {
                return ResourceManager.GetString("strStatusToolIntersection2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die (rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolLastPoint {
            get {
                return ResourceManager.GetString("strStatusToolLastPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den 2. Punkt der Strecke. ähnelt.
        /// </summary>
        public static string strStatusToolLength {
            get {
                return ResourceManager.GetString("strStatusToolLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die (rechte Maustaste für Kontextmenü) & Enter ähnelt.
        /// </summary>
        public static string strStatusToolNPoints {
            get {
                return ResourceManager.GetString("strStatusToolNPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den zweiten Punkt der Strecke. ähnelt.
        /// </summary>
        public static string strStatusToolOnePoint {
            get {
                return ResourceManager.GetString("strStatusToolOnePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den 1. Punkt für den beweglichen Winkel der Führungslinie. ähnelt.
        /// </summary>
        public static string strStatusToolPerpendicularLinePoint1 {
            get {
                return ResourceManager.GetString("strStatusToolPerpendicularLinePoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den 2. Punkt für den beweglichen Winkel. ähnelt.
        /// </summary>
        public static string strStatusToolPerpendicularLinePoint2 {
            get {
                return ResourceManager.GetString("strStatusToolPerpendicularLinePoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den 1. Punkt für die Verschiebung des genauen Punktes. ähnelt.
        /// </summary>
        public static string strStatusToolPointWithOffsetPoint1 {
            get {
                return ResourceManager.GetString("strStatusToolPointWithOffsetPoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie den 2. Punkt für die Verschiebung. ähnelt.
        /// </summary>
        public static string strStatusToolPointWithOffsetPoint2 {
            get {
                return ResourceManager.GetString("strStatusToolPointWithOffsetPoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie die Diagonale des Polygons. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolPolygon {
            get {
                return ResourceManager.GetString("strStatusToolPolygon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie die Position des Blickpunktes ein. ähnelt.
        /// </summary>
        public static string strStatusToolPOVPosition {
            get {
                return ResourceManager.GetString("strStatusToolPOVPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben sie den Zielpunkt ein. ähnelt.
        /// </summary>
        public static string strStatusToolPOVTarget {
            get {
                return ResourceManager.GetString("strStatusToolPOVTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie den Kreis oder bestätigen Sie das Ende mit der Enter-Taste. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolRadius {
            get {
                return ResourceManager.GetString("strStatusToolRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drücken Sie die linke Maustaste, halten Sie sie gedrückt und drehen Sie das Rechteck. Haften Sie die Ecken mit gedrückter Strg-Taste an. (Rechte Maustaste für Kontextmenü) ähnelt.
        /// </summary>
        public static string strStatusToolRect {
            get {
                return ResourceManager.GetString("strStatusToolRect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selektieren Sie das Zielobjekt. ähnelt.
        /// </summary>
        public static string strStatusToolSelectTarget {
            get {
                return ResourceManager.GetString("strStatusToolSelectTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Startpunkt für die Strecke kann eingegeben werden, es wird der letzte Punkt genutzt. ähnelt.
        /// </summary>
        public static string strStatusToolStartPoint {
            get {
                return ResourceManager.GetString("strStatusToolStartPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte geben Sie die drei Phasen des Dreieckes ein. ähnelt.
        /// </summary>
        public static string strStatusToolTriangle {
            get {
                return ResourceManager.GetString("strStatusToolTriangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie die Diagonale der Strecke. ähnelt.
        /// </summary>
        public static string strStatusToolTwoPoints {
            get {
                return ResourceManager.GetString("strStatusToolTwoPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wählen Sie den 2. Punkt der Strecke. ähnelt.
        /// </summary>
        public static string strStatusToolWidth {
            get {
                return ResourceManager.GetString("strStatusToolWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hochgestellter Wert des letzten Ziffussbits ähnelt.
        /// </summary>
        public static string strSuperscriptLastPlace {
            get {
                return ResourceManager.GetString("strSuperscriptLastPlace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symboldateien (*.cys) ähnelt.
        /// </summary>
        public static string strSymbolFileDescription {
            get {
                return ResourceManager.GetString("strSymbolFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbols ähnelt.
        /// </summary>
        public static string strSymbolGenitive {
            get {
                return ResourceManager.GetString("strSymbolGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbole ähnelt.
        /// </summary>
        public static string strSymbolPlural {
            get {
                return ResourceManager.GetString("strSymbolPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbol ähnelt.
        /// </summary>
        public static string strSymbolSingular {
            get {
                return ResourceManager.GetString("strSymbolSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dateien faxen ähnelt.
        /// </summary>
        public static string strTemplateReportFileDescription {
            get {
                return ResourceManager.GetString("strTemplateReportFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Test-App ähnelt.
        /// </summary>
        public static string strTestApp {
            get {
                return ResourceManager.GetString("strTestApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text ähnelt.
        /// </summary>
        public static string strText {
            get {
                return ResourceManager.GetString("strText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Winkel ähnelt.
        /// </summary>
        public static string strTextAngle {
            get {
                return ResourceManager.GetString("strTextAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verhalten ähnelt.
        /// </summary>
        public static string strTextBehaviour {
            get {
                return ResourceManager.GetString("strTextBehaviour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textdaten ähnelt.
        /// </summary>
        public static string strTextData {
            get {
                return ResourceManager.GetString("strTextData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textes ähnelt.
        /// </summary>
        public static string strTextGenitive {
            get {
                return ResourceManager.GetString("strTextGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textanzeigeoptionen ähnelt.
        /// </summary>
        public static string strTextPageTitle {
            get {
                return ResourceManager.GetString("strTextPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Texteigenschaften ähnelt.
        /// </summary>
        public static string strTextProperties {
            get {
                return ResourceManager.GetString("strTextProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Texte ähnelt.
        /// </summary>
        public static string strTexts {
            get {
                return ResourceManager.GetString("strTexts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum der letzten Bearbeitung ( DDMMJJ ) ähnelt.
        /// </summary>
        public static string strTextVarDocumentLastEditDate {
            get {
                return ResourceManager.GetString("strTextVarDocumentLastEditDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum der letzten Bearbeitung ( DD.MM.JJ ) ähnelt.
        /// </summary>
        public static string strTextVarDocumentLastEditDateOnly {
            get {
                return ResourceManager.GetString("strTextVarDocumentLastEditDateOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Letzte Änderungen - Benutzer ähnelt.
        /// </summary>
        public static string strTextVarDocumentLastEditUser {
            get {
                return ResourceManager.GetString("strTextVarDocumentLastEditUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumentname ähnelt.
        /// </summary>
        public static string strTextVarDocumentName {
            get {
                return ResourceManager.GetString("strTextVarDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtname ähnelt.
        /// </summary>
        public static string strTextVarViewName {
            get {
                return ResourceManager.GetString("strTextVarViewName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtsmaßstab ähnelt.
        /// </summary>
        public static string strTextVarViewScale {
            get {
                return ResourceManager.GetString("strTextVarViewScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tagged image file format ähnelt.
        /// </summary>
        public static string strTif {
            get {
                return ResourceManager.GetString("strTif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichten bearbeiten ähnelt.
        /// </summary>
        public static string strTitleEditViewPoints {
            get {
                return ResourceManager.GetString("strTitleEditViewPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Dateizugriff ähnelt.
        /// </summary>
        public static string strTitleFileAccessError {
            get {
                return ResourceManager.GetString("strTitleFileAccessError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitmap speichern ähnelt.
        /// </summary>
        public static string strTitleSaveBitmapDlg {
            get {
                return ResourceManager.GetString("strTitleSaveBitmapDlg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bild speichern ähnelt.
        /// </summary>
        public static string strTitleSavePictureDlg {
            get {
                return ResourceManager.GetString("strTitleSavePictureDlg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie können ein Objekt per Copy & Paint von einer anderen Zeichenfläche auf die ausgewählte Zeichenfläche übertragen. ähnelt.
        /// </summary>
        public static string strToolPlaceObjectDescription {
            get {
                return ResourceManager.GetString("strToolPlaceObjectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie können Symbole in einem beliebigen „.cys“-File downloaden und auf der aktiven Zeichenfläche platzieren. ähnelt.
        /// </summary>
        public static string strToolPlaceSymbolDescription {
            get {
                return ResourceManager.GetString("strToolPlaceSymbolDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trial ähnelt.
        /// </summary>
        public static string strTrial {
            get {
                return ResourceManager.GetString("strTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Trial Time ist abgelaufen. Sie müssen die Anwendung registrieren um weiter zu arbeiten ähnelt.
        /// </summary>
        public static string strTrialExpired {
            get {
                return ResourceManager.GetString("strTrialExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Noch ähnelt.
        /// </summary>
        public static string strTrialLeft {
            get {
                return ResourceManager.GetString("strTrialLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Noch ein ähnelt.
        /// </summary>
        public static string strTrialLeftOne {
            get {
                return ResourceManager.GetString("strTrialLeftOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dreieck ähnelt.
        /// </summary>
        public static string strTriangle {
            get {
                return ResourceManager.GetString("strTriangle", resourceCulture);
            }
        }
        
        public static string strTriangleEquilateral {
            get {
                return ResourceManager.GetString("strTriangleEquilateral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dreiecks ähnelt.
        /// </summary>
        public static string strTriangleGenitive {
            get {
                return ResourceManager.GetString("strTriangleGenitive", resourceCulture);
            }
        }
        
        public static string strTriangleIsoCeles {
            get {
                return ResourceManager.GetString("strTriangleIsoCeles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dreiecke ähnelt.
        /// </summary>
        public static string strTrianglePlural {
            get {
                return ResourceManager.GetString("strTrianglePlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Begrenzungsrahmen und Text ähnelt.
        /// </summary>
        public static string strTxtPerspectiveViewBox {
            get {
                return ResourceManager.GetString("strTxtPerspectiveViewBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Änderung ähnelt.
        /// </summary>
        public static string strUndoChanged {
            get {
                return ResourceManager.GetString("strUndoChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Änderung ähnelt.
        /// </summary>
        public static string strUndoChangedFoil {
            get {
                return ResourceManager.GetString("strUndoChangedFoil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        public static string strUndoDeleted {
            get {
                return ResourceManager.GetString("strUndoDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neugestaltung ähnelt.
        /// </summary>
        public static string strUndoEdgesTranslation {
            get {
                return ResourceManager.GetString("strUndoEdgesTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neugestaltung ähnelt.
        /// </summary>
        public static string strUndoEdgeTranslation {
            get {
                return ResourceManager.GetString("strUndoEdgeTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfügen ähnelt.
        /// </summary>
        public static string strUndoInserted {
            get {
                return ResourceManager.GetString("strUndoInserted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Material ändern ähnelt.
        /// </summary>
        public static string strUndoMaterial {
            get {
                return ResourceManager.GetString("strUndoMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spiegeln ähnelt.
        /// </summary>
        public static string strUndoMirrored {
            get {
                return ResourceManager.GetString("strUndoMirrored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verschieben ähnelt.
        /// </summary>
        public static string strUndoMoved {
            get {
                return ResourceManager.GetString("strUndoMoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eckpunkt löschen ähnelt.
        /// </summary>
        public static string strUndoPointDeletion {
            get {
                return ResourceManager.GetString("strUndoPointDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eckpunkt einfügen ähnelt.
        /// </summary>
        public static string strUndoPointInsertion {
            get {
                return ResourceManager.GetString("strUndoPointInsertion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eckpunkt ändern ähnelt.
        /// </summary>
        public static string strUndoPointManipulation {
            get {
                return ResourceManager.GetString("strUndoPointManipulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Factory.Undo: die vorhandene Rückgängig-Redo-Operation wird nicht eingegeben. Der Aufruf wird ignoriert. ähnelt.
        /// </summary>
        public static string strUndoRedoEntryOpen {
            get {
                return ResourceManager.GetString("strUndoRedoEntryOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Factory.Undo: im Moment ist keine Eingabe für die Rückgängig-Redo-Operation offen. Der Aufruf wird ignoriert. ähnelt.
        /// </summary>
        public static string strUndoRedoNoOpenEntry {
            get {
                return ResourceManager.GetString("strUndoRedoNoOpenEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neugestaltung ähnelt.
        /// </summary>
        public static string strUndoReshaped {
            get {
                return ResourceManager.GetString("strUndoReshaped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drehen ähnelt.
        /// </summary>
        public static string strUndoRotated {
            get {
                return ResourceManager.GetString("strUndoRotated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnitt ähnelt.
        /// </summary>
        public static string strUndoSection {
            get {
                return ResourceManager.GetString("strUndoSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textur ändern ähnelt.
        /// </summary>
        public static string strUndoTexture {
            get {
                return ResourceManager.GetString("strUndoTexture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Transformieren ähnelt.
        /// </summary>
        public static string strUndoTransformed {
            get {
                return ResourceManager.GetString("strUndoTransformed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objektgruppierung ungültig machen... ähnelt.
        /// </summary>
        public static string strUngroupObjects {
            get {
                return ResourceManager.GetString("strUngroupObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einheitentyp ähnelt.
        /// </summary>
        public static string strUnitType {
            get {
                return ResourceManager.GetString("strUnitType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update-Manager ähnelt.
        /// </summary>
        public static string strUpdateManager {
            get {
                return ResourceManager.GetString("strUpdateManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Höhen über Meereshöhe verwenden ähnelt.
        /// </summary>
        public static string strUseLevelAboveSea {
            get {
                return ResourceManager.GetString("strUseLevelAboveSea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        public static string strValueType {
            get {
                return ResourceManager.GetString("strValueType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Version ähnelt.
        /// </summary>
        public static string strVersion {
            get {
                return ResourceManager.GetString("strVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansicht ähnelt.
        /// </summary>
        public static string strView {
            get {
                return ResourceManager.GetString("strView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Ansicht ähnelt.
        /// </summary>
        public static string strView2DGenitive {
            get {
                return ResourceManager.GetString("strView2DGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Ansichten ähnelt.
        /// </summary>
        public static string strView2DPlural {
            get {
                return ResourceManager.GetString("strView2DPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 2D-Ansicht ähnelt.
        /// </summary>
        public static string strView2DSingular {
            get {
                return ResourceManager.GetString("strView2DSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ansicht ähnelt.
        /// </summary>
        public static string strView3DGenitive {
            get {
                return ResourceManager.GetString("strView3DGenitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ansichter ähnelt.
        /// </summary>
        public static string strView3DPlural {
            get {
                return ResourceManager.GetString("strView3DPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-Ansicht ähnelt.
        /// </summary>
        public static string strView3DSingular {
            get {
                return ResourceManager.GetString("strView3DSingular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Seitenansicht ähnelt.
        /// </summary>
        public static string strViewAdjustmentSide {
            get {
                return ResourceManager.GetString("strViewAdjustmentSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtstyp existiert und wird überschrieben. ähnelt.
        /// </summary>
        public static string strViewExists {
            get {
                return ResourceManager.GetString("strViewExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichten ähnelt.
        /// </summary>
        public static string strViewPlural {
            get {
                return ResourceManager.GetString("strViewPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Blickpunkt ähnelt.
        /// </summary>
        public static string strViewPointDefaultName {
            get {
                return ResourceManager.GetString("strViewPointDefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichten verwalten ähnelt.
        /// </summary>
        public static string strViewPointTitle {
            get {
                return ResourceManager.GetString("strViewPointTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie die Ansichtsvorlage {0} aus dem aktuellen Dokument entfernen? ähnelt.
        /// </summary>
        public static string strViewTemplateAskDelete {
            get {
                return ResourceManager.GetString("strViewTemplateAskDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie die Ansichtsvorlage {0} bereits im aktuellen Dokument überschreiben? ähnelt.
        /// </summary>
        public static string strViewTemplateAskOverwrite {
            get {
                return ResourceManager.GetString("strViewTemplateAskOverwrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtsvorlage zuweisen ähnelt.
        /// </summary>
        public static string strViewTemplateAssign {
            get {
                return ResourceManager.GetString("strViewTemplateAssign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtsvorlage löschen ähnelt.
        /// </summary>
        public static string strViewTemplateDelete {
            get {
                return ResourceManager.GetString("strViewTemplateDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtsvorlagen bearbeiten ähnelt.
        /// </summary>
        public static string strViewTemplateEdit {
            get {
                return ResourceManager.GetString("strViewTemplateEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte tragen Sie einen Bezeichner ein. ähnelt.
        /// </summary>
        public static string strViewTemplateNoName {
            get {
                return ResourceManager.GetString("strViewTemplateNoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es ist keine Vorlage ausgewählt. ähnelt.
        /// </summary>
        public static string strViewTemplateNoneChosen {
            get {
                return ResourceManager.GetString("strViewTemplateNoneChosen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es ist keine Ansicht für die Zuweisung ausgewählt. ähnelt.
        /// </summary>
        public static string strViewTemplateNoViewChosen {
            get {
                return ResourceManager.GetString("strViewTemplateNoViewChosen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansichtsvorlage speichern ähnelt.
        /// </summary>
        public static string strViewTemplateSave {
            get {
                return ResourceManager.GetString("strViewTemplateSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sichtbarkeiten ähnelt.
        /// </summary>
        public static string strViewTemplateVisibilities {
            get {
                return ResourceManager.GetString("strViewTemplateVisibilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sichtbarkeiten ähnelt.
        /// </summary>
        public static string strViewVisibilitySettings {
            get {
                return ResourceManager.GetString("strViewVisibilitySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einstellungen ähnelt.
        /// </summary>
        public static string strViewVisibilitySettingsDialog {
            get {
                return ResourceManager.GetString("strViewVisibilitySettingsDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visualisierungs-Einstellungen ähnelt.
        /// </summary>
        public static string strVisuSettingsDialogTitle {
            get {
                return ResourceManager.GetString("strVisuSettingsDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Begehung ähnelt.
        /// </summary>
        public static string strWalkthrough {
            get {
                return ResourceManager.GetString("strWalkthrough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Breite ähnelt.
        /// </summary>
        public static string strWidth {
            get {
                return ResourceManager.GetString("strWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Window Meta File ähnelt.
        /// </summary>
        public static string strWmf {
            get {
                return ResourceManager.GetString("strWmf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabellenkalkulation (*.xls) ähnelt.
        /// </summary>
        public static string strXLSFileDescription {
            get {
                return ResourceManager.GetString("strXLSFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schreiben Sie hier ihren Kommentar... ähnelt.
        /// </summary>
        public static string tipLoadImage {
            get {
                return ResourceManager.GetString("tipLoadImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die St ähnelt.
        /// </summary>
        public static string UnitTypeShortPiece {
            get {
                return ResourceManager.GetString("UnitTypeShortPiece", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die lfm ähnelt.
        /// </summary>
        public static string UnitTypeShortRunningMeters {
            get {
                return ResourceManager.GetString("UnitTypeShortRunningMeters", resourceCulture);
            }
        }
    }
}
