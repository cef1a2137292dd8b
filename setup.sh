#!/bin/bash
# Run once on a new machine, as root: installs what the build and the tests need and makes
# ./TessData (the legacy English model and pdf.ttf that ImgOcr reads).
set -e
cd "$(dirname "$0")"
apt-get update
apt-get install -y gcc mono-devel xvfb tesseract-ocr tesseract-ocr-eng tesseract-ocr-chi-sim tesseract-ocr-srp-latn
if [ ! -f TessData/eng.traineddata ]; then
    tmp=$(mktemp -d)
    (cd "$tmp" && npm pack @tesseract.js-data/eng@1.0.0 && tar xzf tesseract.js-data-eng-1.0.0.tgz)
    mkdir -p TessData
    gunzip -c "$tmp/package/4.0.0/eng.traineddata.gz" > TessData/eng.traineddata
    rm -rf "$tmp"
fi
cp /usr/share/tesseract-ocr/5/tessdata/pdf.ttf TessData/
