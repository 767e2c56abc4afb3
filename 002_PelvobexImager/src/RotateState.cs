/*
 * Keeps an image's display orientation as flag bits: at most one quarter-turn bit plus horizontal
 * and vertical flips. It uses that state to transform sizes, bitmaps, mouse points, scroll
 * positions and arrow-key moves. After construction the state changes only through the
 * DisplayRotation setter, which reads each value as a command: step right, step left, set 180, or
 * toggle a flip. The other methods read the stored flags and switch on their exact value. They map
 * between the Raster's CurrentPoint and the two WinForms scrollbars, or pick a per-orientation
 * panning helper. Each stored value is one of the sixteen named rotation-and-flip combinations
 * that these switches cover.
 */
namespace Pelvobex.Imager
{
    /// <summary>
    /// klasa skladjiwa w sebe informacji o obrotach obrazow
    /// </summary>
    public class RotateState
    {
        /// <summary>
        /// mozliwe obroty obrazu
        /// </summary>
        [System.Flags]
        internal enum RotationAngles
        {
            None				= (0),
            /// <summary>
            /// Bits 0 to 2 hold the quarter-turn; the setter leaves at most one of them set, and
            /// none set means no rotation.
            /// </summary>
            Ninety				= (1 << 0),
            OneEighty			= (1 << 1),
            TwoSeventy			= (1 << 2),
            /// <summary>
            /// Bits 3 and 4 are independent mirror flags that the setter toggles one at a time and
            /// leaves untouched on a RotateRight or RotateLeft step.
            /// </summary>
            FlipHorizontal		= (1 << 3),
            FlipVertical		= (1 << 4),
            FlipBoth			= (FlipHorizontal | FlipVertical),
            /// <summary>
            /// These two bits are commands for the DisplayRotation setter; it steps the rotation
            /// bits when given one and never stores the command bits themselves.
            /// </summary>
            RotateRight			= (1 << 5),
            RotateLeft			= (1 << 6),
            /// <summary>
            /// The combined members name every pairing of a rotation with a flip state, so the
            /// exact-value switches below have a case for any value the setter can produce.
            /// </summary>
            NinetyFlipHorizontal = Ninety | FlipHorizontal,
            NinetyFlipVertical	= Ninety | FlipVertical,
            NinetyFlipBoth		= Ninety | FlipBoth,
            OneEightyFlipHorizontal	= OneEighty | FlipHorizontal,
            OneEightyFlipVertical	= OneEighty | FlipVertical,
            /// <summary>
            /// Same bits as OneEighty | FlipBoth, written out flag by flag.
            /// </summary>
            OneEightyBoth		= OneEighty | FlipVertical | FlipHorizontal,
            TwoSeventyFlipHorizontal = TwoSeventy | FlipHorizontal,
            TwoSeventyFlipVertical	= TwoSeventy | FlipVertical,
            TwoSeventyBoth		= TwoSeventy | FlipBoth,
        }

        /// <summary>
        /// Current orientation, read by every method below; it starts as None and holds at most one
        /// of the three rotation bits plus any flip bits.
        /// </summary>
        private RotationAngles displayRotation;			///obracanie ekranow
        /// <summary>
        /// True while the step commands leave the image at 90 or 270 degrees, where width and
        /// height trade places; false at 0 or 180.
        /// </summary>
        private bool isDataRotated = false;

        /// <summary>
        /// Read-only view of isDataRotated; it changes only when RotateRight or RotateLeft is
        /// assigned to DisplayRotation.
        /// </summary>
        public bool DataRotated
        {
            get
            {
                return isDataRotated;
            }
        }
        /// <summary>
        /// zmiana obrazu obecnie obracanego 
        /// </summary>
        internal RotationAngles DisplayRotation
        {
            get
            {
                return displayRotation;
            }
            set
            {
                // The assigned value is a command, not the new state. Example: with
                // NinetyFlipHorizontal stored and RotateRight assigned, the masked rotation is
                // Ninety, so Ninety is cleared and OneEighty set, giving OneEightyFlipHorizontal
                // with the flip kept and DataRotated false.
                switch (value)
                {
                    case RotationAngles.RotateRight:
                        // Masking with the three rotation bits ignores the flips when choosing the
                        // step, and since at most one rotation bit is set, exactly one case
                        // matches.
                        switch(displayRotation& (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy))
                        {
                            case RotationAngles.None:
                                // With no rotation bit set, adding Ninety is the whole step.
                                displayRotation |= RotationAngles.Ninety;
                                isDataRotated = true;
                                break;
                            case RotationAngles.Ninety:
                                // XOR clears the bit this case just matched, then OR sets the next
                                // quarter-turn, moving 90 to 180.
                                displayRotation ^= RotationAngles.Ninety;
                                displayRotation |= RotationAngles.OneEighty;
                                isDataRotated = false;
                                break;
                            case RotationAngles.OneEighty:
                                displayRotation ^= RotationAngles.OneEighty;
                                displayRotation |= RotationAngles.TwoSeventy;
                                isDataRotated = true;
                                break;
                            case RotationAngles.TwoSeventy:
                                // Clearing TwoSeventy with nothing added wraps the clockwise cycle
                                // back to no rotation: 0, 90, 180, 270, 0.
                                displayRotation ^= RotationAngles.TwoSeventy;
                                isDataRotated = false;
                                break;
                        }
                        break;
                    case RotationAngles.RotateLeft:
                        // Stepping left runs the same cycle backwards, 0, 270, 180, 90, 0, again
                        // leaving the flip bits untouched.
                        switch (displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy))
                        {
                            case RotationAngles.None:
                                // One step left from no rotation lands on 270 degrees, an odd
                                // quarter-turn, so DataRotated becomes true.
                                displayRotation |= RotationAngles.TwoSeventy;
                                isDataRotated = true;
                                break;
                            case RotationAngles.TwoSeventy:
                                displayRotation ^= RotationAngles.TwoSeventy;
                                displayRotation |= RotationAngles.OneEighty;
                                isDataRotated = false;
                                break;
                            case RotationAngles.OneEighty:
                                displayRotation ^= RotationAngles.OneEighty;
                                displayRotation |= RotationAngles.Ninety;
                                isDataRotated = true;
                                break;
                            case RotationAngles.Ninety:
                                displayRotation ^= RotationAngles.Ninety;
                                isDataRotated = false;
                                break;
                        }
                        break;
                    // OneEighty replaces the whole state, so any flip bits are dropped, and
                    // DataRotated keeps whatever value it had.
                    case RotationAngles.OneEighty:
                        displayRotation = RotationAngles.OneEighty;
                        break;
                    case RotationAngles.FlipHorizontal:
                        // Toggle: a set FlipHorizontal bit is cleared by XOR and an unset one is
                        // added by OR, so assigning FlipHorizontal twice restores the earlier
                        // state.
                        if ((displayRotation & RotationAngles.FlipHorizontal) > 0)
                            displayRotation ^= RotationAngles.FlipHorizontal;
                        else
                            displayRotation |= RotationAngles.FlipHorizontal;
                        break;
                    // Same toggle for the vertical mirror bit, independent of the horizontal one;
                    // with both set the flips equal FlipBoth.
                    case RotationAngles.FlipVertical:
                        if ((displayRotation & RotationAngles.FlipVertical) > 0)
                            displayRotation ^= RotationAngles.FlipVertical;
                        else
                            displayRotation |= RotationAngles.FlipVertical;
                        break;
                    // Any other value, such as None, Ninety, TwoSeventy or a combined member,
                    // leaves the state as it is, so those orientations are reached only through
                    // steps and toggles.
                    default:
                        break;
                }
            }
        }
       
        /// <summary>
        /// tworzy nowa obiekt z wlasciwosciami wyzerowymi
        /// </summary>
        public RotateState()
        {
            // Starts unrotated and unflipped; isDataRotated is already false from its initializer.
            displayRotation = RotationAngles.None;
        }

        /// <summary>
        /// Zwraca szerokosc obrazu po obroceniu jesli obrocony jest by 90 lub 270 stopni to zwracana
        /// jest wysokisc obrazu przekazanego jako parametr
        /// </summary>
        /// <param name="width">szerokosc obrazu</param>
        /// <param name="height">wysokosc obrazu</param>
        /// <returns></returns>
        internal int getWidth(int width, int height)
        {
            // Width and height trade places only when the masked rotation is exactly Ninety or
            // TwoSeventy; flips never change the size. Example: an 800 by 600 image at
            // NinetyFlipVertical returns 600, and at OneEightyFlipHorizontal returns 800.
            if ((displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy)) == RotationAngles.Ninety ||
            (displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy)) == RotationAngles.TwoSeventy)
            {
                return height;
            }
            return width;
        }

        /// <summary>
        /// zwraca wysokosc obrazu po obroceniu jesli obrocony jest by 90 lub 270 stopni to zwracana jest
        /// wysokosc obrazu przekazanego jako parametr
        /// </summary>
        /// <param name="width">szerokosc obrazu</param>
        /// <param name="height">wysokosc obrazu</param>
        /// <returns></returns>
        internal int getHeight(int width, int height)
        {
            // Uses the same test as getWidth with the result swapped: the 800 by 600 image at
            // NinetyFlipVertical returns 800 here, and 600 when there is no odd quarter-turn.
            if ((displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy)) == RotationAngles.Ninety ||
                (displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy)) == RotationAngles.TwoSeventy)
            {
                return width;
            }
            return height;
        }

        /// <summary>
        /// obrot obrazu przed wyswietleniem uywane do obrotow wyswietlania
        /// </summary>
        /// <param name="image">obraz do obrocenia</param>
        internal void setImageRotation(ref System.Drawing.Bitmap image)
        {
            // Each case turns the whole stored state into one RotateFlipType, and
            // Bitmap.RotateFlip changes the bitmap object itself. The ref parameter is never
            // reassigned, and a bitmap that already carries a transform gets this one on top.
            switch (displayRotation)
            {
                case RotationAngles.None:
                    break;
                case RotationAngles.Ninety:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    break;
                case RotationAngles.OneEighty:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case RotationAngles.TwoSeventy:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    break;
                case RotationAngles.FlipHorizontal:
                    image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    break;
                case RotationAngles.FlipVertical:
                    // Rotate180FlipX mirrors top to bottom, which matches a vertical flip on its
                    // own.
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    break;
                case RotationAngles.FlipBoth:
                    // Mirroring on both axes equals a half-turn, which is why the both-flip states
                    // reduce to plain rotations.
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case RotationAngles.NinetyFlipHorizontal:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipX);
                    break;
                case RotationAngles.NinetyFlipVertical:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
                    break;
                case RotationAngles.NinetyFlipBoth:
                    // Ninety plus a both-axis flip, itself a half-turn, totals 270 degrees without
                    // mirroring.
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    break;
                case RotationAngles.OneEightyFlipHorizontal:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    break;
                case RotationAngles.OneEightyFlipVertical:
                    // A half-turn plus a vertical flip leaves only a horizontal mirror.
                    image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);

                    break;
                case RotationAngles.OneEightyBoth:
                    // A half-turn combined with flipping both axes cancels out, so the bitmap
                    // keeps its orientation.
                    image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipNone);
                    break;
                case RotationAngles.TwoSeventyFlipHorizontal:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
                    break;
                case RotationAngles.TwoSeventyFlipVertical:
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipX);
                    break;
                case RotationAngles.TwoSeventyBoth:
                    // 270 degrees plus the half-turn from the double flip wraps around to 90
                    // degrees.
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ustawianie punktu myszki wzgledem obrotu - nie dziala przestatkow uzywanych do liczenia przy wyswietlaniu
        /// ze wzgledu na rosnaca liczbe kombinacji mozliwych powstajacych jesli stosowano wyliczanie od obecnego obrotu
        /// na czas rozwiazania zaczeto od referencji 0 stopni czyli "niepolecialego" obrazu.
        /// </summary>
        /// <param name="mousePoint">punkt myszki</param>
        internal void setMousePointRotation(ref System.Drawing.Point mousePoint)
        {
            // Only odd quarter-turns swap the two coordinates, so (30, 70) becomes (70, 30).
            // Half-turns and flip-only states leave the point as it is, and nothing is mirrored
            // against the image size.
            if ((displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy)) == RotationAngles.Ninety ||
                (displayRotation & (RotationAngles.Ninety | RotationAngles.OneEighty | RotationAngles.TwoSeventy)) == RotationAngles.TwoSeventy)
            {
                int temp = mousePoint.X;
                mousePoint.X = mousePoint.Y;
                mousePoint.Y = temp;
            }
        }

        /// <summary>
        /// Ustawianei obecnej wspolrzednej aktualnie wyswietlanego obrazu.
        /// </summary>
        /// <param name="pointerToCurrentRasterObj">wskanik na obiekt Raster</param>
        /// <param name="scrollBarValues">wartosci pasow przelozenia</param>
        internal void SetCurrentPointToScrollBars(ref Pelvobex.Imager.Raster pointerToCurrentRasterObj, System.Drawing.Point scrollBarValues)
        {
            // CurrentPoint is copied into a local Point; every case below sets both of its
            // coordinates.
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            switch (displayRotation)
            {
                // Each group of cases shares a mapping because the two states show the same
                // picture, such as None and OneEightyBoth, or Ninety and TwoSeventyBoth. The same
                // pairings appear in SetScrollBarsToCurrentPoint and SetUpdownKeys.
                case RotationAngles.None:
                case RotationAngles.OneEightyBoth:
                    // Unrotated mapping: the horizontal bar gives X and the vertical bar gives Y
                    // directly.
                    currPoint.X = scrollBarValues.X;
                    currPoint.Y = scrollBarValues.Y;
                    break;
                case RotationAngles.Ninety:
                case RotationAngles.TwoSeventyBoth:
                    // The horizontal bar counts lines back from numberOfLines and the vertical bar
                    // gives X. Example with numberOfLines 1000 and bars (200, 50): Y becomes 800
                    // and X becomes 50.
                    currPoint.Y = pointerToCurrentRasterObj.numberOfLines - scrollBarValues.X;
                    currPoint.X = scrollBarValues.Y;
                    break;
                case RotationAngles.OneEighty:  
                case RotationAngles.FlipBoth:
                    // Both axes are measured from the far edge. Example with ppl 2000,
                    // numberOfLines 1000 and bars (300, 100): the point becomes (1700, 900).
                    currPoint.X = pointerToCurrentRasterObj.ppl - scrollBarValues.X;
                    currPoint.Y = pointerToCurrentRasterObj.numberOfLines - scrollBarValues.Y;
                    break;
                case RotationAngles.TwoSeventy:
                case RotationAngles.NinetyFlipBoth:
                    // The horizontal bar gives Y directly and the vertical bar gives X counted
                    // back from ppl, so ppl 2000 and a vertical value of 300 give X 1700.
                    currPoint.Y = scrollBarValues.X;
                    currPoint.X = pointerToCurrentRasterObj.ppl - scrollBarValues.Y;;
                    
                    break;
                case RotationAngles.TwoSeventyFlipVertical:
                    // The axes are swapped without any mirroring: the horizontal bar gives Y and
                    // the vertical bar gives X.
                    currPoint.Y = scrollBarValues.X;
                    currPoint.X = scrollBarValues.Y;
                    break;
                case RotationAngles.FlipHorizontal:
                case RotationAngles.OneEightyFlipVertical:
                    // Only X is mirrored: ppl 2000 and a horizontal value of 300 give X 1700,
                    // while Y copies the vertical bar.
                    currPoint.X = pointerToCurrentRasterObj.ppl - scrollBarValues.X;
                    currPoint.Y = scrollBarValues.Y;
                    break;
                case RotationAngles.OneEightyFlipHorizontal:
                case RotationAngles.FlipVertical:
                    // Only Y is mirrored against numberOfLines; X copies the horizontal bar.
                    currPoint.X = scrollBarValues.X;
                    currPoint.Y = pointerToCurrentRasterObj.numberOfLines - scrollBarValues.Y;
                    break;
                case RotationAngles.NinetyFlipHorizontal:
                    // The same plain swap as TwoSeventyFlipVertical, kept as a separate case.
                    currPoint.Y = scrollBarValues.X;
                    currPoint.X = scrollBarValues.Y;
                    break;
                case RotationAngles.TwoSeventyFlipHorizontal:
                case RotationAngles.NinetyFlipVertical:
                    // Swapped and mirrored on both axes: a horizontal value h gives Y =
                    // numberOfLines - h, and a vertical value v gives X = ppl - v.
                    currPoint.Y = pointerToCurrentRasterObj.numberOfLines - scrollBarValues.X;
                    currPoint.X = pointerToCurrentRasterObj.ppl - scrollBarValues.Y;
                    break;
            }
            // Point is a value type, so the edits above reach the Raster only through this
            // assignment back to its CurrentPoint property.
            pointerToCurrentRasterObj.CurrentPoint = currPoint;
        }

        /// <summary>
        /// Ustawianie wartosci paskow posuwu wzgledem aktualnie wyswietlanego obrazu.
        /// </summary>
        /// <param name="pointerToCurrentRasterObj">wskanik na obiekt Raster</param>
        internal System.Drawing.Point SetScrollBarsToCurrentPoint(ref Pelvobex.Imager.Raster pointerToCurrentRasterObj)
        {
            // This is the reverse direction of SetCurrentPointToScrollBars and uses the same case
            // groups. It returns the values without touching any scrollbar, so the caller has to
            // apply them.
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            // Starts at (0, 0), but every case below sets both fields.
            System.Drawing.Point scrollBarValues = new System.Drawing.Point();
            switch (displayRotation)
            {
                case RotationAngles.None:
                case RotationAngles.OneEightyBoth:
                    // The returned X carries CurrentPoint.Y and the returned Y carries
                    // CurrentPoint.X, with no mirroring.
                    scrollBarValues.Y = currPoint.X;
                    scrollBarValues.X = currPoint.Y;
                    break;
                case RotationAngles.Ninety:
                case RotationAngles.TwoSeventyBoth:
                    // Only Y is mirrored: numberOfLines 1000 and CurrentPoint (50, 800) give
                    // scroll values X 50 and Y 200.
                    scrollBarValues.Y = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
                    scrollBarValues.X = currPoint.X;
                    break;
                case RotationAngles.OneEighty:
                case RotationAngles.FlipBoth:
                    // Both values are mirrored and crossed: ppl 2000, numberOfLines 1000 and
                    // CurrentPoint (1700, 900) give Y 300 and X 100.
                    scrollBarValues.Y = pointerToCurrentRasterObj.ppl - currPoint.X;
                    scrollBarValues.X = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
                    break;
                case RotationAngles.TwoSeventy:
                case RotationAngles.NinetyFlipBoth:
                    // Y copies CurrentPoint.Y and X is CurrentPoint.X counted back from ppl.
                    scrollBarValues.Y = currPoint.Y;
                    scrollBarValues.X = pointerToCurrentRasterObj.ppl - currPoint.X;
                    break;
                case RotationAngles.TwoSeventyFlipVertical:
                    // Both values are copied straight across with no mirroring, as in the
                    // NinetyFlipHorizontal case.
                    scrollBarValues.Y = currPoint.Y;
                    scrollBarValues.X = currPoint.X;
                    break;
                case RotationAngles.FlipHorizontal:
                case RotationAngles.OneEightyFlipVertical:
                    // Y is CurrentPoint.X mirrored against ppl, and X is CurrentPoint.Y unchanged.
                    scrollBarValues.Y = pointerToCurrentRasterObj.ppl - currPoint.X;
                    scrollBarValues.X = currPoint.Y;
                    break;
                case RotationAngles.OneEightyFlipHorizontal:
                case RotationAngles.FlipVertical:
                    // Y copies CurrentPoint.X, and X is CurrentPoint.Y mirrored against
                    // numberOfLines.
                    scrollBarValues.Y = currPoint.X;
                    scrollBarValues.X = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
                    break;
                case RotationAngles.NinetyFlipHorizontal:
                    scrollBarValues.Y = currPoint.Y;
                    scrollBarValues.X = currPoint.X;
                    break;
                case RotationAngles.TwoSeventyFlipHorizontal:
                case RotationAngles.NinetyFlipVertical:
                    // Both values are mirrored, Y against numberOfLines and X against ppl.
                    scrollBarValues.Y = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
                    scrollBarValues.X = pointerToCurrentRasterObj.ppl - currPoint.X;
                    break;
            }
            // Returned by value; nothing on the Raster changes in this method.
            return scrollBarValues;

        }

        /// <summary>
        /// Ustawianie paskow posuwu oraz ich minimow i maksimow wzgledem obecnie wyswietlanego obrazu
        /// </summary>
        /// <param name="pointerToCurrentRasterObj">wskanik na obiekt Raster</param>
        /// <param name="hScrollBar">wskanik na horytontalny pasek posuwu</param>
        /// <param name="vScrollBar">wskanik na wertykalny pasek posuwu</param>
        internal void SetScrollBarsMinMax(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            // A separate helper sets the ranges and positions for each orientation. Several states
            // share a helper where the shown mapping is the same, for example TwoSeventyBoth and
            // Ninety use rotated90ScrollBar.
            switch (displayRotation)
            {
                // Dispatches on the exact stored value. Each helper reads CurrentPoint, ppl and
                // numberOfLines and writes Maximum and Value straight onto the bar objects passed
                // in.
                case RotationAngles.None:
                    normalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.Ninety:
                    rotated90ScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.OneEighty:
                    rotated180ScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.TwoSeventy:
                    rotated270ScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.FlipHorizontal:
                    rotatedFlipHorizontalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                // FlipVertical shares its helper with OneEightyFlipHorizontal, the same pairing
                // SetCurrentPointToScrollBars uses.
                case RotationAngles.FlipVertical:
                    rotated180FlipHorizontalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.NinetyFlipHorizontal:
                    rotatedScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.NinetyFlipVertical:
                    // NinetyFlipVertical and TwoSeventyFlipHorizontal share
                    // rotated270HorizontalScrollBar, matching their shared case in the coordinate
                    // mappings.
                    rotated270HorizontalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.NinetyFlipBoth:
                    rotated270ScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.OneEightyFlipHorizontal:
                    rotated180FlipHorizontalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.OneEightyFlipVertical:
                    rotated180FlipVerticalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.OneEightyBoth:
                    normalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.TwoSeventyFlipHorizontal:
                    rotated270HorizontalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.TwoSeventyFlipVertical:
                    rotated270VerticalScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.TwoSeventyBoth:
                    rotated90ScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                case RotationAngles.FlipBoth:
                    // FlipBoth uses its own helper, which mirrors both coordinates against ppl and
                    // numberOfLines.
                    FlipBothScrollBar(pointerToCurrentRasterObj, ref hScrollBar, ref vScrollBar);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unrotated layout: X drives the horizontal bar and Y the vertical bar. Each Maximum is
        /// set before Value because a WinForms scrollbar throws when Value exceeds Maximum.
        /// Coordinates within 1 to the dimension are used as they are; values below 1 fall back to
        /// a small fixed value, and values above fall back to the dimension minus 10.
        /// </summary>
        private static void normalScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            hScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            // Example with ppl 2000: X 500 gives 500, X 0 gives 10, and X 2500 gives 1990.
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                hScrollBar.Value = currPoint.X;
            }
            else if (currPoint.X < 1)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            // The vertical range gets only 10 spare units here, against 100 for the horizontal
            // bar.
            vScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 10;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                vScrollBar.Value = currPoint.Y;
            }
            else if (currPoint.Y < 1)
            {
                // A Y below 1 sets the vertical bar to 1, not the 10 used by the horizontal
                // fallback.
                vScrollBar.Value = 1;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
        }
        /// <summary>
        /// The axes cross without mirroring: X drives the vertical bar over ppl + 100, and Y drives
        /// the horizontal bar over numberOfLines + 100. Out-of-range values fall back to 10 below
        /// and to the dimension minus 10 above. It is used only for NinetyFlipHorizontal.
        /// </summary>
        private static void rotatedScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;

            vScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                vScrollBar.Value = currPoint.X;
            }
            else if (currPoint.X < 1)
            {
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            hScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                hScrollBar.Value = currPoint.Y;
            }
            else if (currPoint.Y < 1)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            
        }
        /// <summary>
        /// Both coordinates are mirrored within range: numberOfLines 1000 and Y 250 put the
        /// vertical bar at 750, and ppl 2000 and X 500 put the horizontal bar at 1500. Out-of-range
        /// values fall back to 10 below and to the dimension minus 10 above, without mirroring.
        /// </summary>
        private static void FlipBothScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;

            vScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            hScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;

            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
            }
            else if (currPoint.Y < 1)
            {
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - currPoint.X;
            }
            else if (currPoint.X < 1)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
        }
        /// <summary>
        /// X drives the vertical bar unmirrored, and Y drives the horizontal bar mirrored against
        /// numberOfLines, so Y 300 of 1000 lines gives 700. Used for Ninety and TwoSeventyBoth.
        /// </summary>
        private static void rotated90ScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            vScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                vScrollBar.Value = currPoint.X;
            }
            else if (currPoint.X < 10)
            {
                // Reached when X is outside 1 to ppl and below 10, which includes every X of 0 or
                // less.
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            hScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
            }
            else if (currPoint.Y < 1)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
        }
        /// <summary>
        /// Both coordinates are mirrored within range, the vertical bar from Y and the horizontal
        /// bar from X, for the OneEighty state.
        /// </summary>
        private static void rotated180ScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;

            vScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            hScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
            }
            else if (currPoint.Y < pointerToCurrentRasterObj.numberOfLines - 10)
            {
                // Both fallback branches assign numberOfLines - 10, so any Y outside 1 to
                // numberOfLines, including 0 or a negative value, puts the bar near the far end.
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - currPoint.X;
            }
            else if (currPoint.X < 10)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
        }
        /// <summary>
        /// Mirrors only Y on the vertical bar, while X goes to the horizontal bar unmirrored.
        /// Serves FlipVertical and OneEightyFlipHorizontal.
        /// </summary>
        private static void rotated180FlipHorizontalScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            vScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            hScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
            }
            else if (currPoint.Y < 10)
            {
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                hScrollBar.Value = currPoint.X;
            }
            else if (currPoint.X < 1)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
        }
        /// <summary>
        /// Mirrors only X on the horizontal bar, while Y goes to the vertical bar unmirrored.
        /// Serves OneEightyFlipVertical only.
        /// </summary>
        private static void rotated180FlipVerticalScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            vScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            hScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                vScrollBar.Value =  currPoint.Y;
            }
            else if (currPoint.Y < 10)
            {
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - currPoint.X;
            }
            else if (currPoint.X < 1)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
        }

        /// <summary>
        /// The axes cross: X drives the vertical bar mirrored against ppl, so X 500 of 2000 gives
        /// 1500, and Y drives the horizontal bar unmirrored. Serves TwoSeventy and NinetyFlipBoth.
        /// </summary>
        private static void rotated270ScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            vScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;

            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - currPoint.X;
            }
            else if (currPoint.X < (pointerToCurrentRasterObj.ppl - 10))
            {
                // Both fallback branches give ppl - 10, so every X outside 1 to ppl ends up there.
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            hScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                hScrollBar.Value =  currPoint.Y;
            }
            else if (currPoint.Y < 10)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
           
        }
        /// <summary>
        /// The axes cross with both mirrored: X gives ppl - X on the vertical bar, and Y gives
        /// numberOfLines - Y on the horizontal bar. Any X outside 1 to ppl yields ppl - 10 from
        /// either fallback. Serves NinetyFlipVertical and TwoSeventyFlipHorizontal.
        /// </summary>
        private static void rotated270HorizontalScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            hScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            vScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;

            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - currPoint.X;
            }
            else if (currPoint.X < pointerToCurrentRasterObj.ppl - 10)
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - currPoint.Y;
            }
            else if (currPoint.Y < 10)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
    
        }
        /// <summary>
        /// The axes cross with no mirroring: Y drives the horizontal bar and X the vertical bar.
        /// Any Y outside 1 to numberOfLines yields numberOfLines - 10 from either fallback, while
        /// an X of 0 or less falls back to 10. Serves TwoSeventyFlipVertical.
        /// </summary>
        private static void rotated270VerticalScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            hScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            vScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                hScrollBar.Value =  currPoint.Y;
            }
            else if (currPoint.Y < pointerToCurrentRasterObj.numberOfLines - 10)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.numberOfLines - 10;
            }
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                vScrollBar.Value =  currPoint.X;
            }
            else if (currPoint.X < 10)
            {
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
        }
        /// <summary>
        /// Y goes to the vertical bar unmirrored, and X goes to the horizontal bar mirrored against
        /// ppl. Both Y fallbacks assign 10, so any Y outside 1 to numberOfLines, low or high, puts
        /// the vertical bar at 10. Serves FlipHorizontal only.
        /// </summary>
        private static void rotatedFlipHorizontalScrollBar(Raster pointerToCurrentRasterObj, ref System.Windows.Forms.HScrollBar hScrollBar, ref System.Windows.Forms.VScrollBar vScrollBar)
        {
            System.Drawing.Point currPoint = pointerToCurrentRasterObj.CurrentPoint;
            vScrollBar.Maximum = pointerToCurrentRasterObj.numberOfLines + 100;
            hScrollBar.Maximum = pointerToCurrentRasterObj.ppl + 100;
            if (currPoint.Y <= pointerToCurrentRasterObj.numberOfLines && currPoint.Y > 0)
            {
                vScrollBar.Value = currPoint.Y;
            }
            else if (currPoint.Y < pointerToCurrentRasterObj.numberOfLines - 10)
            {
                vScrollBar.Value = 10;
            }
            else
            {
                vScrollBar.Value = 10;
            }
            if (currPoint.X <= pointerToCurrentRasterObj.ppl && currPoint.X > 0)
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - currPoint.X;
            }
            else if (currPoint.X < 10)
            {
                hScrollBar.Value = 10;
            }
            else
            {
                hScrollBar.Value = pointerToCurrentRasterObj.ppl - 10;
            }
        }

        /// <summary>
        /// Obsluga klawiszy "strzalki" 
        /// </summary>
        /// <param name="currentRasterObj">obecnie wyswielany obraz</param>
        /// <param name="fileScale">?</param>
        /// <param name="e">infromacja ktory przycisk zostal wcisniety</param>
        /// <returns></returns>
        internal bool SetUpdownKeys(ref Pelvobex.Imager.Raster currentRasterObj, double fileScale, System.Windows.Forms.KeyEventArgs e)
        {
            // The point is copied, clamped, moved by one arrow step, and then written back to the
            // Raster.
            System.Drawing.Point currPoint = currentRasterObj.CurrentPoint;

            // Integer division: a window 801 pixels wide gives halfWidth 400.
            int halfWidth = currentRasterObj.windowSizeInfo.width / 2;
            int halfHeight = currentRasterObj.windowSizeInfo.height / 2;

            // Scales below 1 are raised to 1, so one key press moves at least 100 units. The
            // helpers truncate the product, so a scale of 1.257 gives a step of 125.
            if (fileScale < 1)
                fileScale = 1;

            // Clamps X so that a window-sized area centred on the point stays inside the image
            // width. The upper clamp runs second and wins when ppl is smaller than the window: ppl
            // 600 with halfWidth 400 ends at X 200.
            if (currPoint.X < halfWidth)
            {
                currPoint.X = halfWidth;
            }
            if (currPoint.X > (currentRasterObj.ppl - halfWidth))
            {
                currPoint.X = currentRasterObj.ppl - halfWidth;
            }


            // The same two-sided clamp for Y, against numberOfLines and half the window height.
            if (currPoint.Y < halfHeight)
            {
                currPoint.Y = halfHeight;
            }
            if (currPoint.Y > (currentRasterObj.numberOfLines - halfHeight))
            {
                currPoint.Y = currentRasterObj.numberOfLines - halfHeight;
            }

            // Sets the Raster's MouseMove flag before the new point is stored.
            currentRasterObj.MouseMove = true;

            // The clamp runs before the step, so the stored point can sit up to one step outside
            // the clamped range. Each state picks a helper that turns the four arrow directions
            // into a signed move on X or Y for that orientation.
            switch (displayRotation)
            {
                case RotationAngles.None:
                    currPoint = setArrowOffset(fileScale, e, currPoint);
                    break;
                case RotationAngles.NinetyFlipHorizontal:
                    currPoint = setArrowOffsetFlipHorizontal90(fileScale, e, currPoint);
                    break;
                case RotationAngles.OneEightyFlipVertical:
                    currPoint = setArrowOffsetFlipVertical180(fileScale, e, currPoint);
                    break;
                case RotationAngles.FlipHorizontal:
                    currPoint = setArrowOffsetFlipHorizontal180(fileScale, e, currPoint);
                    break;
                case RotationAngles.OneEightyFlipHorizontal:
                case RotationAngles.FlipVertical:
                    currPoint = setArrowOffsetVertical(fileScale, e, currPoint);
                    break;
                case RotationAngles.OneEighty:
                case RotationAngles.FlipBoth:
                    currPoint = setArrowOffset180(fileScale, e, currPoint);
                    break;
                case RotationAngles.OneEightyBoth:
                    currPoint = setArrowOffsetBoth180(fileScale, e, currPoint);
                    break;
                case RotationAngles.Ninety:
                case RotationAngles.TwoSeventyBoth:
                    currPoint = setArrowOffsetBoth270(fileScale, e, currPoint);
                    break;
                case RotationAngles.TwoSeventy:
                case RotationAngles.NinetyFlipBoth:
                    currPoint = setArrowOffsetBoth90(fileScale, e, currPoint);
                    break;
                case RotationAngles.NinetyFlipVertical:
                    currPoint = setArrowOffsetVertical90(fileScale, e, currPoint);
                    break;
                case RotationAngles.TwoSeventyFlipHorizontal:
                    currPoint = setArrowOffsetVertical90(fileScale, e, currPoint);
                    break;
                case RotationAngles.TwoSeventyFlipVertical:
                    currPoint = setArrowOffsetHorizontal270(fileScale, e, currPoint);
                    break;
            }
            // Needed because CurrentPoint was copied; this is the only place the method writes the
            // point back.
            currentRasterObj.CurrentPoint = currPoint;
            // Returns true on every path.
            return true;
        }

        /// <summary>
        /// Unrotated mapping: Up and Down move Y by minus and plus one step, and Left moves X back.
        /// Every key other than Up, Down and Left takes the final branch, so Right and any
        /// non-arrow key move X forward. Example at scale 1: Up from (500, 400) gives (500, 300).
        /// </summary>
        private static System.Drawing.Point setArrowOffset(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                // The cast truncates the product toward zero, so the step is a whole number of
                // units.
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// Every direction is reversed from setArrowOffset: Up adds to Y, Left adds to X, and the
        /// final branch (Right or any other key) subtracts from X. Used for OneEighty and FlipBoth.
        /// </summary>
        private static System.Drawing.Point setArrowOffset180(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// Only the vertical keys are reversed: Up adds to Y and Down subtracts, while Left
        /// subtracts from X and any other key adds. Used for FlipVertical and
        /// OneEightyFlipHorizontal.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetVertical(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// The vertical keys keep their plain direction and the horizontal ones are reversed: Left
        /// adds to X and the final branch subtracts. Used for OneEightyFlipVertical.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetFlipVertical180(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// Makes the same moves as setArrowOffsetFlipVertical180, here for the FlipHorizontal
        /// state.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetFlipHorizontal180(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// The axes cross without reversal: Up and Down move X by minus and plus one step, Left
        /// subtracts from Y, and the final branch adds. Used for NinetyFlipHorizontal.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetFlipHorizontal90(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// Makes the same moves as setArrowOffset, here for the OneEightyBoth state.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetBoth180(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// The axes cross: Up subtracts from X and Down adds, while Left adds to Y and the final
        /// branch subtracts. Used for Ninety and TwoSeventyBoth.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetBoth270(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// The axes cross the other way: Up adds to X, Down subtracts, Left subtracts from Y, and
        /// the final branch adds. Used for TwoSeventy and NinetyFlipBoth.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetBoth90(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// The axes cross with every direction the opposite of setArrowOffsetFlipHorizontal90: Up
        /// adds to X, Left adds to Y, and the final branch subtracts from Y. Shared by
        /// NinetyFlipVertical and TwoSeventyFlipHorizontal.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetVertical90(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            else
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            return temp;
        }
        /// <summary>
        /// Makes the same moves as setArrowOffsetFlipHorizontal90: Up subtracts from X, Down adds,
        /// Left subtracts from Y, and the final branch adds. Used for TwoSeventyFlipVertical.
        /// </summary>
        private static System.Drawing.Point setArrowOffsetHorizontal270(double fileScale, System.Windows.Forms.KeyEventArgs e, System.Drawing.Point temp)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                temp.X = temp.X - (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                temp.X = temp.X + (int)(100 * fileScale);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                temp.Y = temp.Y - (int)(100 * fileScale);
            }
            else
            {
                temp.Y = temp.Y + (int)(100 * fileScale);
            }
            return temp;
        }
    }
}
