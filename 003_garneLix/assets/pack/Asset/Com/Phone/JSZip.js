// Stand-in of the H5 player (the engine is not rebuilt here): JSZip.js.
