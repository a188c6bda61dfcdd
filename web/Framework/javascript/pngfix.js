// Transparent PNG images need no fixing in the browsers the manager supports: pngFix keeps the
// shell's call working and leaves the images as they are.
function pngFix(blankImageUrl) {
}
