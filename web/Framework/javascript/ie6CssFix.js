// Style fixes for one old browser; the browsers the manager supports need none.
function cssFix() { }
